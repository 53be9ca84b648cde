using System;
using System.Collections.Generic;
using UnityEngine;

using Belrador.System.Exception;


/// <summary>
/// Mst princess.
/// </summary>
public class MstPrincess
{
    public enum FluctuationCause {
        /// <summary>
        /// These values are explicit and grouped by tens: login at 1–5, quest end at 10–14,
        /// accessory at 20 and touch at 30. New members need values that do not collide with these.
        /// </summary>
        LoginInterval01 = 1,
        LoginInterval02 = 2,
        LoginInterval03 = 3,
        LoginInterval04 = 4,
        LoginInterval05 = 5,
        QuestEnd01 = 10,
        QuestEnd02 = 11,
        QuestEnd03 = 12,
        QuestEnd04 = 13,
        QUestEnd05 = 14,
        Accessory01 = 20,
        Touch = 30
    }

    public enum EmotionType
    {
        /// <summary>
        /// Every value is explicit, so the members can be reordered without changing any number.
        /// </summary>
        NONE = 0,
        Surprise = 1,
        Excite = 2,
        Fun =3 ,
        Delight = 4,
        Normal = 5,
        Good = 6,
        Bad = 7,
        HeartBreak = 8,
        Hurt = 9,
        Obstinate = 10,
        Angry = 11,
        Rage = 12,
        Tremble = 13,
        Disturbance = 14,
        Sad = 15,
        Cry = 16,
        General = 17
    }

    public enum Motions
    {
        NONE = 0,
        /// <summary>
        /// Members after NONE take implicit values counting up from 1, so Normal is 1 and Bless is
        /// 11. Inserting or reordering members shifts every value after the change.
        /// </summary>
        Normal,
        Fun,
        Angry,
        Surprize,
        Excite,
        Sad,
        Bore,
        Proud,
        Shy,
        Tremble,
        Bless,
    }

	public enum SDMotions
	{
		NONE = 0,
		/// <summary>
		/// Normal is 1 and NoblePoze is 7. The values are implicit, so new members belong only at
		/// the end to keep existing numbers stable.
		/// </summary>
		Normal,
		Fun,
		Angry,
		Sad,
		Surprize,
		Walk,
		NoblePoze
	}
	
    public static readonly string PluralName = "MstPrincesses";
    /// <summary>
    /// Gets the id.
    /// </summary>
    /// <value>The id.</value>
    private int id;
    /// <summary>
    /// Gets the code.
    /// </summary>
    /// <value>The code.</value>
    private string code;
    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>The name.</value>
    private string name;
    /// <summary>
    /// Gets the earing code.
    /// </summary>
    /// <value>The earing code.</value>
    private string earing_code;
    /// <summary>
    /// Gets the necklace code.
    /// </summary>
    /// <value>The necklace code.</value>
    private string necklace_code;
    /// <summary>
    /// Gets the hairband code.
    /// </summary>
    /// <value>The hairband code.</value>
    private string hairband_code;
    /// <summary>
    /// Gets the glasses code.
    /// </summary>
    /// <value>The glasses code.</value>
    private string glasses_code;
    /// <summary>
    /// Gets the headband code.
    /// </summary>
    /// <value>The headband code.</value>
    private string headband_code;
    /// <summary>
    /// Gets the broach code.
    /// </summary>
    /// <value>The broach code.</value>
    private string broach_code;
    /// <summary>
    /// Gets the hairsytle code.
    /// </summary>
    /// <value>The hairsytle code.</value>
    private string hairstyle_code;
    /// <summary>
    /// Gets the haircolor code.
    /// </summary>
    /// <value>The haircolor code.</value>
    private string haircolor_code;
    /// <summary>
    /// Gets the dress code.
    /// </summary>
    /// <value>The dress code.</value>
    private string dress_code;

    // ボイスデータ.
    private PrincessVoices m_voices;

    /// <summary>
    /// Initializes a new instance of the <see cref="MstPrincess"/> class.
   /// </summary>
    /// <param name="code">Code.</param>
    /// <param name="name">Name.</param>
    /// <param name="earing_code">Earing_code.</param>
    /// <param name="necklace_code">Necklace_code.</param>
    /// <param name="hairband_code">Hairband_code.</param>
    /// <param name="glasses_code">Glasses_code.</param>
    /// <param name="headband_code">Headband_code.</param>
    /// <param name="broach_code">Broach_code.</param>
    /// <param name="hairstyle_code">Hairstyle_code.</param>
    /// <param name="haircolor_code">Haircolor_code.</param>
    /// <param name="dress_code">Dress_code.</param>
    public MstPrincess(
        string    code,
        string    name,
        string    earing_code,
        string    necklace_code,
        string    hairband_code,
        string    glasses_code,
        string    headband_code,
        string    broach_code,
        string    hairstyle_code,
        string    haircolor_code,
        string    dress_code
    ){
        // The id field is not assigned here, and the table has no id column, so every instance
        // keeps id at its default of 0.
        this.code          = code;
        this.name          = name;
        this.earing_code   = earing_code;
        this.necklace_code = necklace_code;
        this.hairband_code = hairband_code;
        this.glasses_code  = glasses_code;
        this.headband_code = headband_code;
        this.broach_code   = broach_code;
        this.hairstyle_code= hairstyle_code;
        this.haircolor_code= haircolor_code;
        this.dress_code    = dress_code;
    }
    #region フィールドアクセサ
    /// <summary>
    /// Gets the code.
    /// </summary>
    /// <value>The code.</value>
    public string Code
    {
        get { return code; }
    }

	/// <summary>
	/// Gets the name.
	/// </summary>
	/// <value>The name.</value>
	public string Name
	{
		get { return name; }
	}
	
	/// <summary>
	/// Gets the earing code.
	/// </summary>
	/// <value>The earing code.</value>
	public string EaringCode
	{
		get { return earing_code; }
	}
	
	/// <summary>
	/// Gets the necklace code.
	/// </summary>
	/// <value>The necklace code.</value>
	public string NecklaceCode
	{
		get { return necklace_code; }
	}
	
	/// <summary>
	/// Gets the hairband code.
	/// </summary>
	/// <value>The hairband code.</value>
	public string HairbandCode
	{
		get { return hairband_code; }
	}
	
	/// <summary>
	/// Gets the glasses code.
	/// </summary>
	/// <value>The glasses code.</value>
	public string GlassesCode
	{
		get { return glasses_code; }
	}
	
	/// <summary>
	/// Gets the headband code.
	/// </summary>
	/// <value>The headband code.</value>
	public string HeadbandCode
	{
		get { return headband_code; }
	}

	/// <summary>
	/// Gets the broach code.
	/// </summary>
	/// <value>The broach code.</value>
	public string BroachCode
	{
		get { return broach_code; }
	}
	
	/// <summary>
	/// Gets the hairstyle code.
	/// </summary>
	/// <value>The hairstyle code.</value>
	public string HairstyleCode
	{
		get { return hairstyle_code; }
	}

	/// <summary>
	/// Gets the haircolor code.
	/// </summary>
	/// <value>The haircolor code.</value>
	public string HaircolorCode
	{
		get { return haircolor_code; }
	}
	
	/// <summary>
	/// Gets the dress code.
	/// </summary>
	/// <value>The dress code.</value>
	public string DressCode
	{
		get { return dress_code; }
	}

    /// <summary>
    /// Gets the default earing if has the default..
    /// </summary>
    /// <value>The default earing.</value>
    public Item DefaultEarring
    {
        // A null code means no default earring, and the result is null. Otherwise each access
        // builds a new Item with Id -1 and this code, so two reads never return the same object.
        get { return (earing_code == null) ? null : new Item(){ Id = -1, MstItemCode = earing_code }; }
    }

    /// <summary>
    /// Gets the default necklace if has the default.
    /// </summary>
    /// <value>The default necklace.</value>
    public Item DefaultNecklace
    {
        get { return (necklace_code == null) ? null : new Item(){ Id = -1, MstItemCode = necklace_code }; }
    }
    
    /// <summary>
    /// Gets the default hairband if has the default.
    /// </summary>
    /// <value>The default hairband.</value>
    public Item DefaultHairband
    {
        get { return (hairband_code == null) ? null : new Item(){ Id = -1, MstItemCode = hairband_code }; }
    }
    
    /// <summary>
    /// Gets the default glasses if has the default.
    /// </summary>
    /// <value>The default glasses.</value>
    public Item DefaultGlasses
    {
        get { return (glasses_code == null) ? null : new Item(){ Id = -1, MstItemCode = glasses_code }; }
    }
    
    /// <summary>
    /// Gets the default headband if has the default.
    /// </summary>
    /// <value>The default headband.</value>
    public Item DefaultHeadband
    {
        get { return (headband_code == null) ? null : new Item(){ Id = -1, MstItemCode = headband_code }; }
    }

   /// <summary>
    /// Gets the default broach if has the default.
    /// </summary>
    /// <value>The default broach.</value>
    public Item DefaultBroach
    {
        get { return (broach_code == null) ? null : new Item(){ Id = -1, MstItemCode = broach_code }; }
    }
   /// <summary>
    /// Gets the default dress if has the default.
    /// </summary>
    /// <value>The default dress.</value>
    public Item DefaultDress
    {
        // The same rule applies as for the other defaults: null when dress_code is null, otherwise
        // a fresh Item with Id -1.
        get { return (dress_code == null) ? null : new Item(){ Id = -1, MstItemCode = dress_code }; }
    }
    /// <summary>
    /// Gets the default hair style if has the default.
    /// </summary>
    /// <value>The default hair style.</value>
    public Item DefaultHairStyle
    {
        // The same rule applies: null when hairstyle_code is null, otherwise a fresh Item with Id
        // -1.
        get { return (hairstyle_code == null) ? null : new Item(){ Id = -1, MstItemCode = hairstyle_code }; }
    }
    /// <summary>
    /// Gets the battle text.
    /// </summary>
    /// <value>The battle text.</value>
    public string BattleText
    {
        // This is fetched through the loader on every access and is not cached on the instance.
        get { return PersistentAssetLoader.GetBattleText(code); }
    }
    
    /// <summary>
    /// Gets the Live2D model prefab.
    /// </summary>
    /// <returns>The Live2D data prefab.</returns>
    public GameObject GetLive2DModelPrefab()
    {
        // The full-size model is looked up by the bare code, which keeps it distinct from the
        // "SD_" key.
        return PersistentAssetLoader.GetLive2DData(this.Code);
    }

    public GameObject GetLive2DSDModelPrefab()
    {
        // The SD model is stored under the same code with an "SD_" prefix. For code "P01" the key
        // is "SD_P01".
        return PersistentAssetLoader.GetLive2DData("SD_"+this.Code);
    }

   /// <summary>
    /// Gets the test voice.
    /// </summary>
    /// <returns>The test voice audio clip.</returns>
    public AudioClip GetTestVoice()
    {
        return this.Voices.TestVoice;
    }

    /// <summary>
    /// Gets the title call voice.
    /// </summary>
    /// <returns>The title call voice audio clip.</returns>
    public AudioClip GetTitleCall()
    {
        // Every call goes through Voices, so it may trigger the first resource load and its
        // exception.
        AudioClip[] clips = this.Voices.OpeningVoices;
        // A new System.Random is created on every call, so each call picks independently of
        // earlier picks.
        System.Random r = new System.Random();
        // Next(n) returns a value from 0 to n-1. With three clips, idx is 0, 1 or 2. With an empty
        // array, Next(0) returns 0 and clips[0] throws IndexOutOfRangeException.
        int idx = r.Next(clips.Length);
        return clips[ idx ];
    }

    private PrincessVoices Voices
    {
        get {
            // The voice asset is loaded once per instance on first use and then cached in
            // m_voices. For code "P01" the path is "UI/Common/Voices/P01_Voice".
            if(m_voices == null)
            {
                string resourcePath = string.Format("UI/Common/Voices/{0}_Voice",this.Code);
                m_voices = Resources.Load<PrincessVoices>( resourcePath );
                // A missing asset throws instead of returning null, so GetTestVoice and
                // GetTitleCall never see a null PrincessVoices.
                if( m_voices == null)
                {
                    throw new ApplicationError("姫のボイス情報取得失敗:"+resourcePath);
                }
            }
            return m_voices;
        }
    }

    public override string ToString()
    {
        // The id field is left out because it is never set from the database or the constructor.
        return string.Format("[MstPrincess: code={0}, name={1}, earing_code={2}, necklace_code={3}, hairband_code={4}, glasses_code={5}, headband_code={6}, broach_code={7}, hairstyle_code={8}, haircolor_code={9}, dress_code={10}]", code, name, earing_code, necklace_code, hairband_code, glasses_code, headband_code, broach_code, hairstyle_code, haircolor_code, dress_code);
    }

    #endregion
    #region 静的メソッド
    /// <summary>
    /// The column names here are the same strings that FindByCode reads back and that ImportTable's
    /// row array fills by position. All three must be kept in step.
    /// </summary>
    private static SQLiteTableUtil<MstPrincess> m_table = new SQLiteTableUtil<MstPrincess>("mst_princess",new List<SQLiteTableUtil<MstPrincess>.ColumnInfo>{
            new SQLiteTableUtil<MstPrincess>.ColumnInfo{ Name = "code", ColumnType = SQLiteTableUtil<MstPrincess>.ColType.Text , IsPrimaryKey = true },
            new SQLiteTableUtil<MstPrincess>.ColumnInfo{ Name = "name", ColumnType = SQLiteTableUtil<MstPrincess>.ColType.Text },
            new SQLiteTableUtil<MstPrincess>.ColumnInfo{ Name = "earing_code", ColumnType = SQLiteTableUtil<MstPrincess>.ColType.Text },
            new SQLiteTableUtil<MstPrincess>.ColumnInfo{ Name = "necklace_code", ColumnType = SQLiteTableUtil<MstPrincess>.ColType.Text },
            new SQLiteTableUtil<MstPrincess>.ColumnInfo{ Name = "hairband_code", ColumnType = SQLiteTableUtil<MstPrincess>.ColType.Text },
            new SQLiteTableUtil<MstPrincess>.ColumnInfo{ Name = "glasses_code", ColumnType = SQLiteTableUtil<MstPrincess>.ColType.Text },
            new SQLiteTableUtil<MstPrincess>.ColumnInfo{ Name = "headband_code", ColumnType = SQLiteTableUtil<MstPrincess>.ColType.Text },
            new SQLiteTableUtil<MstPrincess>.ColumnInfo{ Name = "broach_code", ColumnType = SQLiteTableUtil<MstPrincess>.ColType.Text },
            new SQLiteTableUtil<MstPrincess>.ColumnInfo{ Name = "hairstyle_code", ColumnType = SQLiteTableUtil<MstPrincess>.ColType.Text },
            new SQLiteTableUtil<MstPrincess>.ColumnInfo{ Name = "haircolor_code", ColumnType = SQLiteTableUtil<MstPrincess>.ColType.Text },
            new SQLiteTableUtil<MstPrincess>.ColumnInfo{ Name = "dress_code", ColumnType = SQLiteTableUtil<MstPrincess>.ColType.Text },
		    },null);

    /// <summary>
    /// This creates mst_princess from the column list in m_table, with code as the primary key.
    /// </summary>
    public static void CreateTable()
    {
        m_table.CreateTable();
    }

    public static void DropTable()
    {
        m_table.DropTable();
    }
    
    /// <summary>
    /// Each record becomes one row through the lambda below. progressFunc receives the import
    /// progress as a float.
    /// </summary>
    public static void ImportTable( MstPrincess[] masterData,System.Action<float> progressFunc )
    {
        m_table.ImportTable(
            masterData, 
            (MstPrincess mst) =>
            {
                // This array must list values in the same order as the ColumnInfo list in m_table.
                // Adding, removing or reordering a column means changing both places, and
                // FindByCode's column names too.
                return new object[]{mst.Code,mst.Name,mst.EaringCode,mst.NecklaceCode,mst.HairbandCode,mst.GlassesCode,
                    mst.HeadbandCode,mst.BroachCode,mst.HairstyleCode,mst.HaircolorCode,mst.DressCode
                };
            },
            progressFunc,
            false);
    }

    public static MstPrincess FindByCode(string code)
    {
        // Only the first returned row is used. Since "code" is the primary key, at most one row
        // can match.
        return m_table.FindByCode(code,(SQLiteQuery qr)=>{
            // These arguments must follow the constructor's parameter order. Every value is a
            // string, so swapping two of them still compiles and only corrupts the outfit codes
            // silently.
            return new MstPrincess(
                SQLiteTableUtil<MstPrincess>.GetString(qr,"code"),
                SQLiteTableUtil<MstPrincess>.GetString(qr,"name"),
                SQLiteTableUtil<MstPrincess>.GetString(qr,"earing_code"),
                SQLiteTableUtil<MstPrincess>.GetString(qr,"necklace_code"),
                SQLiteTableUtil<MstPrincess>.GetString(qr,"hairband_code"),
                SQLiteTableUtil<MstPrincess>.GetString(qr,"glasses_code"),
                SQLiteTableUtil<MstPrincess>.GetString(qr,"headband_code"),
                SQLiteTableUtil<MstPrincess>.GetString(qr,"broach_code"),
                SQLiteTableUtil<MstPrincess>.GetString(qr,"hairstyle_code"),
                SQLiteTableUtil<MstPrincess>.GetString(qr,"haircolor_code"),
                SQLiteTableUtil<MstPrincess>.GetString(qr,"dress_code")
                );
        })[0];
    }
    #endregion
}
