/*
 * Wraps one princess record passed to the constructor: ids, temper, eight accessory slots and one
 * Ooparts slot. Master data (MstPrincess and the bless MstSkill) is looked up by code on first
 * access and cached in fields. Every word getter follows one path: select MstPrincessWord
 * candidates for a situation, pick one at random through PickRandomWord, then resolve this
 * princess's MstPrincessWordDetail by word code and princess code. PickRandomWord records each
 * pick in ClientInfo.LastPrincessWord, which all word getters share, so consecutive lines tend to
 * differ. Hairstyle and Dress fall back to default entries that the public constructor builds from
 * master codes. Static helpers map the time since last play to a temper fluctuation cause and
 * build movie clip names.
 */
using System;
using Belrador.System.Exception;
using Belrador.System;
using UnityEngine;

/// <summary>
/// 姫さま Entry
/// </summary>
public class Princess
{
    #region プロパティ

    protected int    princess_id;
    protected string mst_princess_code;
    private   int user_id;
    /// <summary>
    /// Mood value that FeelingsEnum splits into bands and that callers can overwrite through
    /// Temper.
    /// </summary>
    protected int temper;
    private   string created_at;

    // 装備中アクセサリ
    private AccessoryInfo earing;   // 耳飾り
    private AccessoryInfo necklace;   // ネックレス
    private AccessoryInfo hairband;   // 髪飾り
    private AccessoryInfo glasses;   // 眼鏡
    private AccessoryInfo headband;   // 額飾り
    private AccessoryInfo broach;   // ブローチ
    /// <summary>
    /// When null, the Hairstyle property returns m_defaultHairStyle instead.
    /// </summary>
    private AccessoryInfo hairstyle;   // 髪型
    /// <summary>
    /// When null, the Dress property returns m_defaultDress instead.
    /// </summary>
    private AccessoryInfo dress;   // 衣装

    private OopartsInfo oparts;   // オーパーツ

    /// <summary>
    /// Built by the public constructor with item id and princess id of -1; the protected
    /// constructor leaves both null.
    /// </summary>
    private AccessoryInfo m_defaultHairStyle;
    private AccessoryInfo m_defaultDress;

    /// <summary>
    /// Caches filled by the MstPrincess and Bless getters; ToString prints them as they stand, so
    /// they show null until those getters have run.
    /// </summary>
    private MstPrincess m_princess;
    private MstSkill    m_mstSkill;   // 祝福スキル

    /// <summary>
    /// 装備オーパーツ
    /// </summary>
    public class OopartsInfo
    {
        private int    item_id;
        private string mst_item_code;
        private string mst_skill_code;
        private int    equip_princess_id;

        /// <summary>
        /// Filled from MstItem.FindByCode on the first read of MstItem; a null result is not kept,
        /// so the next read searches again.
        /// </summary>
        private MstItem m_mstItem;

        public OopartsInfo(int    item_id,
                           string mst_item_code,
                           string mst_skill_code,
                           int    equip_princess_id)
        {
            this.item_id           = item_id;
            this.mst_item_code     = mst_item_code;
            this.mst_skill_code    = mst_skill_code;
            this.equip_princess_id = equip_princess_id;
        }

        public int ItemId
        {
            get {return this.item_id;}
            set { this.m_mstItem = null; }
        }

        public string MstItemCode
        {
            get {return this.mst_item_code;}
        }

        public string MstSkillCode
        {
            get {return this.mst_skill_code;}
        }

        public int EquipPrincessId
        {
            get {return this.equip_princess_id;}
        }

        public MstItem MstItem
        {
            get
            {
                if (this.m_mstItem==null) {
                    this.m_mstItem = MstItem.FindByCode (mst_item_code);
                }
                return this.m_mstItem;
            }
        }

        public override string ToString ()
        {
            return string.Format("[OopartsInfo: item_id={0}, mst_item_code={1}, mst_skill_code={2}, equip_princess_id={3}]",
                item_id,
                mst_item_code,
                mst_skill_code,
                equip_princess_id);
        }
    }

    /// <summary>
    /// 装備アクセサリ
    /// </summary>
    public class AccessoryInfo
    {
        private int    item_id;
        private string mst_item_code;
        private int    equip_princess_id;

        public AccessoryInfo(int    item_id,
                             string mst_item_code,
                             int    equip_princess_id)
        {
            this.item_id           = item_id;
            this.mst_item_code     = mst_item_code;
            this.equip_princess_id = equip_princess_id;
        }

        public int ItemId
        {
            get {return this.item_id;}
        }

        public string MstItemCode
        {
            get {return this.mst_item_code;}
        }

        public int EquipPrincessId
        {
            get {return this.equip_princess_id;}
        }

        public override string ToString ()
        {
            return string.Format ("[AccessoryInfo: item_id={0}, mst_item_code={1}, equip_princess_id={2}]",
                                  item_id, mst_item_code, equip_princess_id);
        }

        /// <summary>
        /// Builds a new Item carrying only Id and MstItemCode; for a default hairstyle or dress
        /// entry the Id is -1.
        /// </summary>
        public Item ToItem()
        {
            return new Item{Id = ItemId, MstItemCode = MstItemCode};
        }
    }

    public int PrincessId
    {
        get { return this.princess_id; }
    }

    public int Temper
    {
        get { return this.temper; }
        set { this.temper = value; }
    }

    public AccessoryInfo Earing
    {
        get { return this.earing; }
    }

    public AccessoryInfo Necklace
    {
        get { return this.necklace; }
    }

    public AccessoryInfo Hairband
    {
        get { return this.hairband; }
    }

    public AccessoryInfo Glasses
    {
        get { return this.glasses; }
    }

    public AccessoryInfo Headband
    {
        get { return this.headband; }
    }

    public AccessoryInfo Broach
    {
        get { return this.broach; }
    }

    /// <summary>
    /// 髪型の装備情報を取得する。
    /// 未装備の場合はデフォルトの髪型情報が返る。
    /// </summary>
    /// <value>The hairstyle.</value>
    public AccessoryInfo Hairstyle
    {
        get {
            // A default entry has ItemId -1, and PrincessEquipment copies that -1 as the slot
            // value.
            if (this.hairstyle==null) {
                return this.m_defaultHairStyle;
            } else {
                return this.hairstyle;
            }
        }
    }

    /// <summary>
    /// 衣装の装備情報を取得する。
    /// 未装備の場合はデフォルトの衣装情報が返る。
    /// </summary>
    /// <value>The dress.</value>
    public AccessoryInfo Dress
    {
        get {
            if (this.dress==null) {
                return this.m_defaultDress;
            } else {
                return this.dress;
            }
        }
    }

    public OopartsInfo Ooparts
    {
        get { return this.oparts; }
    }

    public string MstPrincessCode
    {
        get { return this.mst_princess_code; }
    }

    /* メニューから読みこまれるので */
    private static string[] PrincessCodeName = {
        "PRI_000",
        "PRI_001",
        "PRI_002"
    };

    /// <summary>
    /// Returns the position of MstPrincessCode in PrincessCodeName, so PRI_001 gives 1; any other
    /// code, including null, gives -1.
    /// </summary>
    public int GetPrincessNumber()
    {
        for (int i = 0; i < PrincessCodeName.Length; i++) {
            if (this.MstPrincessCode == PrincessCodeName [i])
                return i;
        }
        return -1;
    }

    public string Name
    {
        get { return this.MstPrincess.Name; }
    }

    /// <summary>
    /// プリンセスマスタ
    /// </summary>
    /// <value>The mstPrincess.</value>
	public MstPrincess MstPrincess
	{
		get
		{
			// Only a non-null lookup result is kept, so an unknown code is searched again on every
			// read.
			if (this.m_princess==null) {
				this.m_princess = MstPrincess.FindByCode (this.MstPrincessCode);
			}
			return this.m_princess;
		}
	}

	/// <summary>
	/// 祝福オーパーツのスキル(なければ、「NULL スキル」)
	/// </summary>
	/// <value>The bless.</value>
    public MstSkill Bless
    {
        get
        {
            // Computed once and kept: with no Ooparts equipped or an empty skill code,
            // MstSkill.NULL is stored; otherwise the skill is found by code, and a null result is
            // not kept, so it is searched again on the next read.
            if (null == this.m_mstSkill)
            {
                if (null != this.oparts && 0 < this.oparts.MstSkillCode.Length)
                {
                    this.m_mstSkill = MstSkill.FindByCode(this.oparts.MstSkillCode);
                }
                else
                {
                    this.m_mstSkill = MstSkill.NULL;
                }
            }
            return this.m_mstSkill;
        }
    }

    /// <summary>
    /// 祝福をオーパーツから受けているAssetBundleのURLを取得する
    /// </summary>
    /// <returns>祝福スキルのAssetBundleのURL</returns>
    public string BlessAssetBundleUrl
    {
        get
        {
            return Bless.BundleUrl;
        }
    }

    /// <summary>
    /// Like the other word getters this returns null when the candidate list is empty.
    /// </summary>
    public MstPrincessWordDetail GetLoginWord()
    {
        // The candidate pool depends on how long ago the last login was and on the current time
        // slot, both computed inside MstPrincessWord.
        MstPrincessWord.LastLoginEnum lastLogin = MstPrincessWord.GetLoginEnum();
        MstPrincessWord.TimeSlotEnum  timeSlot  = MstPrincessWord.GetTimeSlot();

        MstPrincessWord[] wordCandidates = MstPrincessWord.FindByLastLoginAndTimeSlot(lastLogin, timeSlot);
        if (wordCandidates.Length==0) { return null; }
        MstPrincessWord   word           = this.PickRandomWord(wordCandidates);

        // Can still return null when this princess has no detail for the picked word.
        return MstPrincessWordDetail.FindByWordAndPrincessCode(word.Code, this.MstPrincessCode);
    }

	public MstPrincessWordDetail GetRoomWordByDate()
	{
		// No random pick and no update of ClientInfo.LastPrincessWord: the word for the current
		// server time and this princess is found directly, and null is returned when none matches.
		MstPrincessWord   word           = MstPrincessWord.FindByDateTimeAndPrincessCode( ServerDate.Now, MstPrincessCode );
		if (word != null) {
			return MstPrincessWordDetail.FindByWordAndPrincessCode (word.Code, this.MstPrincessCode);
		} else {
			return null;
		}
	}


	/// <summary>
	/// Splits temper into three bands: below 100 is Bad, 100 to 149 is Normal, 150 and above is
	/// Good; for example 120 gives Normal and 150 gives Good.
	/// </summary>
	public MstPrincessWord.FeelingsEnum FeelingsEnum
	{
		get {
			if (this.temper < 100)
			{
				return MstPrincessWord.FeelingsEnum.Bad;
			}
			else if (100 <= this.temper && temper < 150)
			{
				return MstPrincessWord.FeelingsEnum.Normal;
			}
			else if (150 <= this.temper)
			{
				return MstPrincessWord.FeelingsEnum.Good;
			}
			else
			{
				throw new ApplicationError("想定外のご機嫌値");
			}
		}
	} 
    /// <summary>
    /// Unlike the other word getters, this one logs an error both when no candidate exists for the
    /// mood and time slot and when the picked word has no detail for this princess; either way it
    /// returns null.
    /// </summary>
    public MstPrincessWordDetail GetRoomWordByFeelings()
    {
		MstPrincessWord.FeelingsEnum feelingsEnum = FeelingsEnum; 
        MstPrincessWord.TimeSlotEnum timeSlot  = MstPrincessWord.GetTimeSlot();

		MstPrincessWord[] wordCandidates = MstPrincessWord.FindByFeelingsAndTimeSlot(feelingsEnum, timeSlot);
        if (wordCandidates.Length == 0)
        {
			Debug.LogError ("*** 姫さまのセリフ(ご機嫌値による)が取得できませんでした。 feelings: {0}, timeSlot: {1}".FormatWith(feelingsEnum, timeSlot));
            return null;
        }
        MstPrincessWord word = this.PickRandomWord(wordCandidates);
        MstPrincessWordDetail wordDetail = MstPrincessWordDetail.FindByWordAndPrincessCode(word.Code, this.MstPrincessCode);
		if( wordDetail == null )
		{
			Debug.LogError("*** 姫さまのセリフ(ご機嫌値による)が定義されていません。");
		}
        return wordDetail;
    }

    public MstPrincessWordDetail GetTouchingWord(MstPrincessWord.TouchPartEnum part, int temper)
    {
        // Uses the temper argument, not this princess's stored temper, to choose the touch feeling
        // band.
        MstPrincessWord.TouchFeelingEnum feeling = MstPrincessWord.GetTemperRange(temper);

        MstPrincessWord[] wordCandidates = MstPrincessWord.FindByTouchPartAndFeeling(part, feeling);
        if (wordCandidates.Length==0) { return null; }

        MstPrincessWord word = this.PickRandomWord(wordCandidates);

        return MstPrincessWordDetail.FindByWordAndPrincessCode(word.Code, this.MstPrincessCode);
    }

    public MstPrincessWordDetail GetBlessWord(string code)
    {
        MstPrincessWord[] wordCandidates = MstPrincessWord.FindByBlessCode(code);
        if (wordCandidates.Length==0) { return null; }

        MstPrincessWord word = this.PickRandomWord(wordCandidates);
        return MstPrincessWordDetail.FindByWordAndPrincessCode(word.Code, this.MstPrincessCode);
    }

    public MstPrincessWordDetail GetCurationWord(MstPrincessWord.CuratorEnum curator)
    {
        MstPrincessWord[] wordCandidates = MstPrincessWord.FindByCurator(curator);
        if (wordCandidates.Length==0) { return null; }

        MstPrincessWord   word       = this.PickRandomWord(wordCandidates);
        return MstPrincessWordDetail.FindByWordAndPrincessCode(word.Code, this.MstPrincessCode);
    }

    public MstPrincessWordDetail GetDressupWord(int coordinationDiff)
    {
        // The coordination difference is turned into a FeelingsEnum by MstPrincessWord, and then
        // the pick follows the same path as the other word getters.
        MstPrincessWord.FeelingsEnum feeling        = MstPrincessWord.GetFeelingByDiffValue(coordinationDiff);
        MstPrincessWord[]            wordCandidates = MstPrincessWord.FindByDressupFeeling(feeling);

        if (wordCandidates.Length==0) { return null; }

        MstPrincessWord word = this.PickRandomWord(wordCandidates);
        return MstPrincessWordDetail.FindByWordAndPrincessCode(word.Code, this.MstPrincessCode);
    }

    public MstPrincessWordDetail GetBattleTriggerWord(MstPrincessWord.BattleTriggerEnum trigger)
    {
        MstPrincessWord[] wordCandidates = MstPrincessWord.FindByBattleTrigger(trigger);
        if (wordCandidates.Length==0) { return null; }

        MstPrincessWord word = this.PickRandomWord(wordCandidates);
        return MstPrincessWordDetail.FindByWordAndPrincessCode(word.Code, this.MstPrincessCode);
    }

    /// <summary>
    /// Example: candidates A, B and C with B recorded last; the filter leaves A and C, Random.Range
    /// with int bounds excludes the upper bound and so returns index 0 or 1, and the chosen code is
    /// written back for the next call. A single candidate is returned even if it was the last word
    /// used.
    /// </summary>
    private MstPrincessWord PickRandomWord(MstPrincessWord[] wordCandidates)
    {
        // そのままだと似たような言葉が連呼されるので、
        // 候補の言葉が複数用意されている場合は起動中に使われた言葉をなるべく含まないようにする。
        if (wordCandidates.Length > 1)
        {
            wordCandidates = Array.FindAll(wordCandidates,
                                           (MstPrincessWord w) => { return w.Code != (string)ClientInfo.LastPrincessWord; } );
        }

        // ランダムに言葉を選択する。
        int index = UnityEngine.Random.Range(0, wordCandidates.Length);
        MstPrincessWord result = wordCandidates[index];

        // 使った値を記録する。
        ClientInfo.LastPrincessWord.Value = result.Code;

        return result;
    }
    #endregion セリフ

    #region ほっぺつんつん

    public static readonly int TouchCountResetInterval = 7200; // 2 時間
    public static readonly int TouchCountCap           =   10;

    #endregion ほっぺつんつん

    /// <summary>
    /// Leaves every field at its default, including both default accessory entries, so Hairstyle
    /// and Dress return null when unequipped on instances made this way.
    /// </summary>
    protected Princess()
    {
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="princess_id">ユーザ姫ＩＤ</param>
    /// <param name="mst_princess_code">マスタ姫コード</param>
    /// <param name="user_id">ユーザＩＤ</param>
    /// <param name="temper">ご機嫌値</param>
    /// <param name="created_at">Created at.</param>
	/// <param name="earing">耳飾情報</param>
	/// <param name="necklace">ネックレス情報</param>
	/// <param name="hairband">髪飾り情報</param>
	/// <param name="glasses">眼鏡情報</param>
	/// <param name="headband">額飾情報</param>
	/// <param name="broach">ブローチ情報</param>
	/// <param name="hairstyle">髪型情報</param>
	/// <param name="dress">衣装情報</param>
	/// <param name="oparts">オーパーツ情報</param>
    public Princess(int    princess_id,
                    string mst_princess_code,
                    int    user_id,
                    int    temper,
                    string created_at,
                    AccessoryInfo earing,
                    AccessoryInfo necklace,
                    AccessoryInfo hairband,
                    AccessoryInfo glasses,
                    AccessoryInfo headband,
                    AccessoryInfo broach,
                    AccessoryInfo hairstyle,
                    AccessoryInfo dress,
                    OopartsInfo   oparts)
    {
        this.princess_id      = princess_id;
        this.mst_princess_code= mst_princess_code;
        this.user_id          = user_id;
        this.temper           = temper;
        this.created_at       = created_at;
        this.earing           = earing;
        this.necklace         = necklace;
        this.hairband         = hairband;
        this.glasses          = glasses;
        this.headband         = headband;
        this.broach           = broach;
        this.hairstyle        = hairstyle;
        this.dress            = dress;
        this.oparts           = oparts;

        // Must run after mst_princess_code is assigned, because MstPrincess looks up the master
        // entry by that code; the lookup also fills the m_princess cache. The -1 ids set these
        // default entries apart from owned items.
        this.m_defaultHairStyle = new AccessoryInfo (-1, MstPrincess.HairstyleCode, -1);
        this.m_defaultDress     = new AccessoryInfo (-1, MstPrincess.DressCode, -1);
    }

    #region Temper
    /// <summary>
    /// ご機嫌値の増減原因を取得する。
    /// </summary>
    /// <returns>ご機嫌値の増減原因。</returns>
    public static MstPrincess.FluctuationCause GetTemperFluctuationByLogin()
    {
        AppConfig<DateTime> lastPlayAt = ClientInfo.LastPlayAt;
        DateTime            now        = ServerDate.Now;        
        TimeSpan            timeSpan   = now - (DateTime)lastPlayAt;

        if (timeSpan.TotalHours <= 2.0)
        {
            return MstPrincess.FluctuationCause.LoginInterval01;
        }

        if (timeSpan.TotalHours <= 6.0)
        {
            return MstPrincess.FluctuationCause.LoginInterval02;
        }

        if (timeSpan.TotalHours <= 48.0)
        {
            return MstPrincess.FluctuationCause.LoginInterval03;
        }

        if (timeSpan.TotalHours <= 96.0)
        {
            return MstPrincess.FluctuationCause.LoginInterval04;
        }
        return MstPrincess.FluctuationCause.LoginInterval05;
    }

    #endregion Temper
    #region サウンド

    /// <summary>
    /// 紹介ムービーを返す。
    /// </summary>
    /// <returns>説明ムービーのクリップ名。</returns>
    /// <param name="princessCode">Princess code.</param>
    public static string IntroductionMovie(string princessCode) 
    {
        // Appends a fixed suffix, so PRI_001 gives PRI_001_introduction; a null or empty code
        // throws NotSupportedException instead.
        if (string.IsNullOrEmpty(princessCode))
        {
            throw new NotSupportedException("選択中の姫さまの情報が取得できませんでした。");
        }
        return "{0}_introduction".FormatWith(princessCode);
    }

    #endregion サウンド

    /// <summary>
    /// Values count up from GARNET = 0, so MAX equals the number of members before it, 3.
    /// </summary>
    public enum PRINCESS_LIST
    {
        GARNET = 0,
        LAPIS,
        RUTILE,
        MAX,
    }

    public override string ToString ()
    {
        return string.Format ("[Princess: princess_id={0}, mst_princess_code={1}, user_id={2}, temper={3}, created_at={4}, earing={5}, necklace={6}, hairband={7}, glasses={8}, headband={9}, broach={10}, hairstyle={11}, dress={12}, oparts={13}, m_princess={14}, m_mstSkill={15}]",
                              princess_id,
                              mst_princess_code,
                              user_id,
                              temper,
                              created_at,
                              earing,
                              necklace,
                              hairband,
                              glasses,
                              headband,
                              broach,
                              hairstyle,
                              dress,
                              oparts,
                              m_princess,
                              m_mstSkill);
    }
}
