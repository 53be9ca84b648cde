/*
 * A serializable snapshot of a battle: its info, party units, one helper, enemy units and stage.
 * Each Unit is copied field by field into a UnitData, and its weapon into a WeaponData, so the
 * snapshot holds plain values instead of live Unit objects. BattleInfo, Stage and Status are kept
 * as given, so they must themselves be serializable for BattleSave's BinaryFormatter to succeed.
 * Empty party and enemy slots stay null, which keeps each unit at its original slot index. Nothing
 * can be changed after construction.
 */
using UnityEngine;

/// <summary>
/// Required by the BinaryFormatter that BattleSave uses.
/// </summary>
[System.Serializable]
public class BattleSaveData {
	// Indices of UnitData.EntrySkill, as EntrySkill keeps them.
	public static class ENTRY_SKILL { public const int ATTACK = 0, ATTACK_COMBO = 1, ATTACK_RUN = 2, DEFENSE = 3, DEFENSERECOVER = 4, JOB = 5, LEADER = 6; }
	
	/// <summary>
	/// バトル中のデータ管理
	/// </summary>
	[System.Serializable]
	public class UnitData {
		
		/// <summary>
		/// 武器
		/// </summary>
		[System.Serializable]
		public class WeaponData {
			/// <summary>
			/// These defaults remain when the constructor receives a null weapon.
			/// </summary>
			private int		m_Id			= 0;			// WeaponID
			private string	m_Code			= null;			// 管理名
			private int		m_Element		= 0;			// 属性
			private int		m_ElementLevel	= 0;			// 属性レベル
			private int		m_Level			= 0;			// 武器レベル
			private int		m_Attack		= 0;			// 攻撃ステータス
			private string	m_Skill			= null;			// スキル所持ステータス
			
			public WeaponData(Weapon weapon) {
				// A null weapon still produces a WeaponData with Id 0 and null Code and Skill, so
				// Weapon_Data is never null for a constructed UnitData.
				if(weapon == null) {
					return;
				}
				m_Id			= weapon.ID;
				m_Code			= weapon.Code;
				m_Element		= weapon.Element;
				m_ElementLevel	= weapon.ElementLevel;
				m_Level			= weapon.Level;
				m_Attack		= weapon.Attack;
				m_Skill			= weapon.Skill;
			}
			
			public int Id {
				get { return m_Id; }
			}
			
			public string Code {
				get { return m_Code; }
			}
			
			public int Element {
				get { return m_Element; }
			}
			
			public int ElementLevel {
				get { return m_ElementLevel; }
			}
			
			public int Level {
				get { return m_Level; }
			}
			
			public int Attack {
				get { return m_Attack; }
			}
			
			public string Skill {
				get { return m_Skill; }
			}
		}
		
		private string		m_FirstName;		// 性
		private string		m_LastName;			// 名
		private string		m_LoadName;			// ロード名
		private string		m_Code;				// 管理名
		private string		m_AICode;			// AI管理名
		private int			m_ID;				// ID
		/// <summary>
		/// Taken from GetEntrySkill and indexed by the ENTRY_SKILL constants above.
		/// </summary>
		private string[]	m_EntrySkill;		// 覚えているスキル
		private int			m_Level;			// レベル
		private int			m_LevelMax;			// レベルの最大値(カンスト値)
		private int			m_Cost;				// コスト
		private int			m_Attack;			// 攻撃力
		private int			m_Defense;
		private int			m_MaxHitPoint;
		private float		m_MoveSpeed;
		private float		m_SpGauge;
		private int			m_Job;
		private int			m_Kind;				// 種別
		private int			m_Race;				// 種族
		private int			m_RareRank;			// レアリティー
		private int			m_Element;			// 属性
		private int			m_ElementLevel;		// 属性レベル
		private int			m_Type;
		private bool		m_Leader;
		private bool		m_Helper;			// バトルに登用
		private bool		m_Friend;			// フレンドカードかどうか
		private string		m_placementCode;
		
		/// <summary>
		/// Must be serializable, like every other field, for the save to succeed.
		/// </summary>
		private Status		m_NowStatus;
		
		private int			m_exp;				// 経験値

		private WeaponData	m_WeaponData;		// 武器
		
		/// <summary>
		/// Reads unit with no null check, so a null unit throws NullReferenceException.
		/// </summary>
		public UnitData(Unit unit) {
			m_FirstName			= unit.FirstName;
			m_LastName			= unit.LastName;
			m_LoadName			= unit.LoadName;
			m_Code				= unit.Code;
			m_AICode			= unit.AICode;
			m_ID				= unit.ID;
			// The array returned by GetEntrySkill is stored as is.
			m_EntrySkill		= unit.EntrySkill.GetEntrySkill();
			m_Level				= unit.Parameter.Level;
			m_Cost				= unit.Parameter.Cost;
			m_Attack			= unit.Parameter.Attack;
			m_Defense			= unit.Parameter.Defense;
			m_MaxHitPoint		= unit.Parameter.MaxHitPoint;
			m_MoveSpeed			= unit.Parameter.MoveSpeed;
			m_SpGauge			= unit.Parameter.SpGauge;
			m_Job				= unit.Attribute.Job;
			m_Kind				= unit.Attribute.Kind;
			m_Race				= unit.Attribute.Race;
			m_RareRank			= unit.Attribute.RareRank;
			m_Element			= unit.Attribute.Element;
			m_ElementLevel		= unit.Attribute.ElementLevel;
			m_Type				= unit.Attribute.Type;
			m_Leader			= unit.Leader;
			m_Helper			= unit.Helper;
			m_Friend			= unit.Friend;
			m_placementCode		= unit.placementCode;
			m_NowStatus			= unit.NowStatus;
			m_exp				= unit.Exp;
			m_LevelMax			= unit.LevelMax;
			// Always created, even when unit.Weapon is null (see WeaponData).
			m_WeaponData		= new WeaponData(unit.Weapon);
		}

		public string FirstName {
			get { return m_FirstName; }
		}
		
		public string LastName {
			get { return m_LastName; }
		}
		
		public string LoadName {
			get { return m_LoadName; }
		}
		
		public string Code {
			get { return m_Code; }
		}
		
		public string AICode {
			get { return m_AICode; }
		}
		
		public int ID {
			get { return m_ID; }
		}
		
		/// <summary>
		/// Returns the stored array itself, so callers can change its elements.
		/// </summary>
		public string[] EntrySkill {
			get { return m_EntrySkill; }
		}
		
		public int Level {
			get { return m_Level; }
		}
		
		public int LevelMax {
			get { return m_LevelMax; }
		}
		
		public int Cost {
			get { return m_Cost; }
		}
		
		public int Attack {
			get { return m_Attack; }
		}
		
		public int Defense {
			get { return m_Defense; }
		}
		
		public int MaxHitPoint {
			get { return m_MaxHitPoint; }
		}
		
		public float MoveSpeed {
			get { return m_MoveSpeed; }
		}
		
		public float SpGauge {
			get { return m_SpGauge; }
		}
		
		public int Job {
			get { return m_Job; }
		}
		
		public int Kind {
			get { return m_Kind; }
		}
		
		public int Race {
			get { return m_Race; }
		}
		
		public int RareRank {
			get { return m_RareRank; }
		}
		
		public int Element {
			get { return m_Element; }
		}
		
		public int ElementLevel {
			get { return m_ElementLevel; }
		}
		
		public int Type {
			get { return m_Type; }
		}
		
		public bool Leader {
			get { return m_Leader; }
		}
		
		public bool Helper {
			get { return m_Helper; }
		}
		
		public bool Friend {
			get { return m_Friend; }
		}
		
		public string placementCode {
			get { return m_placementCode; }
		}
		
		public Status NowStatus {
			get { return m_NowStatus; }
		}
		
		public int Exp {
			get { return m_exp; }
		}
		
		public WeaponData Weapon_Data {
			get { return m_WeaponData; }
		}
	}
	
	/// <summary>
	/// Same length as the partyunit argument, with null wherever that slot was empty.
	/// </summary>
	private UnitData[]		m_PartyUnitData;
	private UnitData		m_HelperUnitData;
	private UnitData[]		m_EnemyUnitData;
	private Stage			m_StageData;
	private BattleInfo		m_InfoData;
	
	/// <summary>
	/// 生成
	/// </summary>
	/// <param name='info'>
	/// 戦闘情報
	/// </param>
	/// <param name='partyunit'>
	/// Unit[]
	/// </param>
	/// <param name='helper'>
	/// Unit
	/// </param>
	/// <param name='enemy'>
	/// Unit[]
	/// </param>
	/// <param name='stage'>
	/// ステージ情報
	/// </param>
	public BattleSaveData (BattleInfo info, Unit[] partyunit, Unit helper, Unit[] enemy, Stage stage) {
		// Kept by reference, not copied.
		m_InfoData = info;
		
		// Slots left empty by the loop stay at the array default of null.
		m_PartyUnitData = new UnitData[partyunit.Length];
		for(int i = 0; i < partyunit.Length; i++) {
			// 配置してない場合はnullを格納
			if(partyunit[i] == null) {
				continue;
			}
			m_PartyUnitData[i] = new UnitData(partyunit[i]);
		}

		// Unlike the party and enemy slots, helper is not null-checked, so it must be non-null or
		// the UnitData constructor throws.
		m_HelperUnitData = new UnitData(helper);

		// Same slot rule as the party: length matches enemy, and empty slots stay null.
		m_EnemyUnitData = new UnitData[enemy.Length];
		for(int i = 0; i < enemy.Length; i++) {
			// 配置してない場合はnullを格納
			if(enemy[i] == null) {
				continue;
			}
			m_EnemyUnitData[i] = new UnitData(enemy[i]);
		}

		// Stored as given; Stage must be serializable for BattleSave to work.
		m_StageData = stage;
	}
	
	/// <summary>
	/// 戦闘情報のプロパティ
	/// </summary>
	public BattleInfo InfoData {
		get {
			return m_InfoData;
		}
	}
	
	/// <summary>
	/// プレイヤー勢力のプロパティ
	/// </summary>
	public UnitData[] PartyUnitData {
		// Returns the internal array, so element changes made by callers affect this snapshot.
		get {
			return m_PartyUnitData;
		}
	}
	
	/// <summary>
	/// ヘルパー
	/// </summary>
	public UnitData HelperUnitData {
		get {
			return m_HelperUnitData;
		}
	}
	
	/// <summary>
	/// 敵勢力のプロパティ
	/// </summary>
	public UnitData[] EnemyUnitData {
		get {
			return m_EnemyUnitData;
		}
	}

	/// <summary>
	/// ステージ情報取得
	/// </summary>
	public Stage StageData {
		get {
			return m_StageData;
		}
	}
}
