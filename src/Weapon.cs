/*
 * Represents one owned weapon: instance data such as ID, level, attack and equip state comes from
 * the constructor, while element type, rarity, icon, job, retire experience and retire gold come
 * from the master item found by Code. That lookup happens on first use and is kept, so those
 * properties need master data loaded. Exp and TakenAt are the only writable state.
 */
using System;
using UnityEngine;
using Belrador.System.API;

public class Weapon : IEnhanceable, IIconSource, IIconTexture, ISortable
{
    private int m_id;
    private string m_Name;
    private string m_LoadName;
    private string m_Code;
    private int m_Element;
    private int m_ElementLevel;
    private int m_Level;
    private int m_Attack;
    private string m_Skill;
    private int m_Cost;
    private int m_UnitId;
    private int m_EquipUnitId;
    private int m_Exp;
    private int m_MaxLevel;
    private int m_RebirthLevel;
    private DateTime m_takenAt;

    private MstItem m_mstItem;


    /// <summary>
    /// Minimal form: only code, element and level 1 are set; ID, name, attack and the rest keep
    /// their defaults.
    /// </summary>
    public Weapon( string code, int element )
    {
        m_Code = code;
        m_Element = element;
        m_Level = 1;
    }

    /// <summary>
    /// Exp is not a parameter and stays 0 until assigned.
    /// </summary>
    public Weapon( int id,
        string name,
        string loadname,
        string code,
        int element,
        int elementlv,
        int lv,
        int atk,
        string sk,
        int cost,
        int unitId,
        int equip_unitId ,
        int maxlv,
        int rebirthlv )
    {
        m_id = id;
        m_Name = name;
        m_LoadName = loadname;
        m_Code = code;
        m_Element = element;
        m_ElementLevel = elementlv;
        m_Level = lv;
        m_Attack = atk;
        m_Skill = sk;
        m_UnitId = unitId;
        m_EquipUnitId = equip_unitId ;
        m_Cost = cost;
        m_MaxLevel = maxlv;
        m_RebirthLevel = rebirthlv;
    }


    /// <summary>
    /// Setting this, Code, Level, Attack or MstItem throws NotSupportedException; these values are
    /// fixed at construction.
    /// </summary>
    public virtual int ID
    {
        get { return m_id; }
        set { throw new NotSupportedException(); }
    }

    public string Name
    {
        get { return m_Name; }
    }

    public string LoadName
    {
        get { return m_LoadName; }
    }
        
    public virtual string Code
    {
        get { return m_Code; }
        set { throw new NotSupportedException(); }
    }
    /// <summary>
    /// The constructor's element value; ElementType below reads the master item instead, and
    /// EnhanceCalc compares ElementType.
    /// </summary>
    public int Element
    {
        get { return m_Element; }
    }

    public int ElementLevel
    {
        get { return m_ElementLevel; }
    }

    public virtual int Level
    {
        get { return m_Level; }
        set { throw new NotSupportedException();}
    }

    public virtual int Attack
    {
        get { return m_Attack; }
        set {throw new NotSupportedException(); }
    }

    public string Skill
    {
        get { return m_Skill; }
    }

    public int Cost
    {
        get { return m_Cost; }
    }

    public int UnitId
    {
        get { return m_UnitId; }
    }

    public int EquipUnitId
    {
        get { return m_EquipUnitId; }
    }

    public int Exp
    {
        get { return m_Exp; }
        set { m_Exp = value; }
    }

    public int MaxLevel
    {
        get { return m_MaxLevel; }
    }

    public int RebirthLevel
    {
        get { return m_RebirthLevel; }
    }

    public virtual DateTime TakenAt
    {
        set { m_takenAt = value; }
        get { return m_takenAt; }
    }

    public virtual MstItem MstItem
    {
        get
        {
            // A null lookup result is not remembered, so the next access searches again.
            if ( m_mstItem == null )
            {
                m_mstItem = MstItem.FindByCode(m_Code);
            }
            return m_mstItem;
        }
        set { throw new NotSupportedException(); }
    }

    public LevelCalc GetLevelCalc()
    {
        return new LevelCalc(MstItem.MstGrowthCode, Exp);
    }

    public int RetireGold
    {
        // Base retire gold plus a per-level rarity rate, e.g. base 100 at level 4 with rate 20
        // gives 100 + 3 × 20 = 160.
        get { return MstItem.RetireGold + (Level - 1) * RarityInfo.FindByValue(Rarity).RetireGoldRate; }
    }

    public override string ToString()
    {
        // Rarity loads the master item, but m_mstItem is read earlier in the argument list, so a
        // first call may print it empty.
        return string.Format("[Weapon: m_id={0}, m_Name={1}, m_LoadName={2}, m_Code={3}, m_ElementLevel={4}, m_Level={5}, m_Attack={6}, m_Skill={7}, m_mstItem={8}, rarity={9}, m_Cost={10}, m_UnitId={11}, m_EquipUnitId={12}]", m_id, m_Name, m_LoadName, m_Code, m_ElementLevel, m_Level, m_Attack, m_Skill, m_mstItem, Rarity, Cost, m_UnitId, m_EquipUnitId);
    }

    #region IIconSource 実装

    public int ElementType
    {
        get { return MstItem.ElementType; }
    }

    public Texture IconTexture
    {
        get { return MstItem.IconTexture; }
    }

    public int Rarity
    {
        get { return MstItem.Rarity; }
    }

    public int Job
    {
        get { return MstItem.WeaponType; }
    }

    public bool IsProtected
    {
        get
        {
            return false;
        }
    }

    public int RetireExp
    {
        get { return MstItem.RetireExp; }
    }

    #endregion

}
