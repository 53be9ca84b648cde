/*
 * Holds one nullable item id for each of nine equipment slots as a mutable snapshot. The snapshot
 * can start empty or be copied from a Princess, and callers can change slots freely through the
 * setters.
 */
using UnityEngine;

public class PrincessEquipment
{
	#region 要素

    private int? earing;
    private int? necklace;
    private int? hairband;
    private int? glasses;
    private int? headband;
    private int? broach;
    private int? hairstyle;
    private int? dress;
    private int? oparts;

	#endregion 要素
    /// <summary>
    /// Every slot starts as null.
    /// </summary>
    public PrincessEquipment ()
    {
    }

    /// <summary>
    /// Each slot takes the equipped item's ItemId, or stays null when nothing is equipped. For a
    /// Princess made by its public constructor, Hairstyle and Dress are never null, so an
    /// unequipped hairstyle or dress becomes -1 here instead.
    /// </summary>
    public PrincessEquipment (Princess pri)
    {
        if (pri.Earing != null) earing = pri.Earing.ItemId;
        if (pri.Necklace != null) necklace = pri.Necklace.ItemId;
        if (pri.Hairband != null) hairband = pri.Hairband.ItemId;
        if (pri.Glasses != null) glasses = pri.Glasses.ItemId;
        if (pri.Headband != null) headband = pri.Headband.ItemId;
        if (pri.Broach != null) broach = pri.Broach.ItemId;
        if (pri.Hairstyle != null) hairstyle = pri.Hairstyle.ItemId;
        if (pri.Dress != null) dress = pri.Dress.ItemId;
        if (pri.Ooparts != null) oparts = pri.Ooparts.ItemId;
    }

	#region プロパティ
	public int? Earing {
		get { return earing; }
		set { earing = value; }
	}

	public int? Necklace {
		get { return necklace; }
		set { necklace = value; }
	}

	public int? Hairband {
		get { return hairband; }
		set { hairband = value; }
	}

	public int? Glasses {
		get { return glasses; }
		set { glasses = value; }
	}
	public int? Headband {
		get { return headband; }
		set { headband = value; }
	}

	public int? Broach {
		get { return broach; }
		set { broach = value; }
	}

	public int? Hairstyle {
		get { return hairstyle; }
		set { hairstyle = value; }
	}
	public int? Dress {
		get { return dress; }
		set { dress = value; }
	}

	public int? Oparts {
		get { return oparts; }
		set { oparts = value; }
	}
	#endregion プロパティ

    public override string ToString ()
    {
        return string.Format ("[PrincessEquipment: earing={0}, necklace={1}, hairband={2}, glasses={3}, headband={4}, broach={5}, hairstyle={6}, dress={7}, oparts={8}]",
                              earing, 
                              necklace, 
                              hairband, 
                              glasses, 
                              headband, 
                              broach, 
                              hairstyle, 
                              dress, 
                              oparts);
    }
}
