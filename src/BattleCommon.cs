/*
 * Holds the battle scene's shared presentation assets (drop boxes, cut-in panels, lock-on marks,
 * damage text and status effect prefabs) and exposes them through read-only accessors. It also
 * drives the quest logo Motion: Update mirrors BattleMain's pause and speed onto it while its
 * state number is 4, and then runs an optional per-frame state delegate. QuestDirection with a
 * callback installs DirectionIsPlay as that delegate, which polls the logo each frame and fires
 * the callback once. Cut-ins follow a start and poll pair: CutInStart or CutInHelperStart shows a
 * panel and plays motion 1, and the matching end poll hides it again.
 */
using UnityEngine;

public class BattleCommon : MonoBehaviour {
	/** クエスト演出ロゴ */
	[SerializeField] Motion m_QuestLogoDirection = null;

	/** ドロップ用箱 */
	[SerializeField] GameObject m_DropBoxGold = null;

	/** ドロップ用箱 */
	[SerializeField] GameObject m_DropBoxSilver = null;

	/** ドロップ用箱 */
	[SerializeField] GameObject m_DropBoxCopper = null;

	/** ドロップ用箱 */
	[SerializeField] GameObject m_DropBoxWooden = null;

	/** ドロップ用 ゴールド */
	[SerializeField] GameObject m_DropGold = null;

	/** カットインオブジェクト */
    [SerializeField]
    GameObject m_CutIn = null;

	/** カットインテクスチャ */
    [SerializeField]
    UITexture m_CutInTex = null;

	/** カットインモーション */
    [SerializeField]
    Motion m_CutInMotion = null;

	/** カットインスキル名 */
    [SerializeField]
    UILabel m_CutInSkillName = null;

	/** カットインオブジェクト */
    [SerializeField]
    GameObject m_CutInHelper = null;

	/** カットインテクスチャ */
    [SerializeField]
    UITexture m_CutInHelperTex = null;

	/** カットインモーション */
    [SerializeField]
    Motion m_CutInHelperMotion = null;

	/** カットインスキル名 */
    [SerializeField]
    UILabel m_CutInHelperSkillName = null;

	/** ステータス表示アイコン */
	[SerializeField] StatusIcon m_StatusIcon = null;

	/** ダメージテキスト用オブジェクト */
	[SerializeField] GameObject m_DamageObj = null;

	/** ロックオンマーク */
	[SerializeField] GameObject m_LockOn = null;

	/** 敵ロックオンマーク */
	[SerializeField] GameObject m_LockOnEnemy = null;
	
	/** 敵ロックオンマーク */
	[SerializeField] GameObject m_LockOnTarget = null;

	/** ダメージ用カメラ */
	[SerializeField] Camera m_TextCamera = null;

	/** ヒットエフェクト */
	[SerializeField] GameObject[] m_HitEffect = new GameObject[4];

	/** ガードエフェクト */
	[SerializeField] GameObject m_GardEffect = null;

	/** 回復エフェクト */
	[SerializeField] GameObject m_HealEffect = null;

	/** 治療エフェクト */
	[SerializeField] GameObject m_MedicalEffect = null;

	/** ステータスアップエフェクト */
	[SerializeField] GameObject m_StatusUpEffect = null;

	/** ステータスダウンエフェクト */
	[SerializeField] GameObject m_StatusDownEffect = null;
	
	/** ポイズンエフェクト */
	[SerializeField] GameObject m_PoizonEffect = null;
	
	/** スタンエフェクト */
	[SerializeField] GameObject m_StunEffect = null;
	
	/** スリープエフェクト */
	[SerializeField] GameObject m_SleepEffect = null;
	
	/** フリーズエフェクト */
	[SerializeField] GameObject m_FreezEffect = null;
	
	/** ストップエフェクト */
	[SerializeField] GameObject m_StopEffect = null;
	
	/** カーニバルエフェクト */
	[SerializeField] GameObject m_CarnivalEffect = null;
	
	/** パラライズエフェクト */
	[SerializeField] GameObject m_ParalysisEffect = null;
	
	/** リエスエフェクト */
	[SerializeField] GameObject m_RiesEffect = null;
	
	/** ゲインエフェクト */
	[SerializeField] GameObject m_GainEffect = null;
	
	/** リヴィアルエフェクト */
	[SerializeField] GameObject m_RevialEffect = null;
	
	/** リヴェンジエフェクト */
	[SerializeField] GameObject m_RevengeEffect = null;
	
	/** コンセントレイトエフェクト */
	[SerializeField] GameObject m_ConcentrateEffect = null;
	
	/** フィニッシュエフェクト */
	[SerializeField] GameObject m_FinishEffect = null;

	/** バトルメイン */
	BattleMain m_BattleMain = null;

	/// <summary>
	/// Per-frame delegate that Update runs when it is non-null; the callback overload of
	/// QuestDirection sets it and DirectionIsPlay clears it.
	/// </summary>
	System.Action m_state = null;

	/// <summary>
	/// Callback passed to the callback overload of QuestDirection; DirectionIsPlay invokes it once,
	/// and DirectionIsPlay only runs through m_state.
	/// </summary>
	System.Action m_callback = null;

	/** ドロップアイテムの種類 */
	public enum DROP_TYPE
	{
		/// <summary>
		/// DropCopyCreate compares these values as ints against its type argument, and NONE has no
		/// prefab there.
		/// </summary>
		NONE = 0,	// 0. 無し
		BOX_GOLD,  	// 1. BOX 金
		BOX_SILVER, // 2. BOX 銀
		BOX_COPPER, // 3. BOX 銅
		BOX_WOODEN, // 4. BOX 木
		GOLD,		// 5. ゴールド
	}

	/** ポーションの種類 */
	public enum PORTION_TYPE
	{
		NONE = 0,		// 0. 無し
		HIT_POINT,  	// 1. ヒットポイント
		STATUS, 		// 2. ステータス
		BLESS_GAUGE,	// 3. ブレスゲージ
		SP_GAUGE,		// 4. レイジゲージ
	}

	/** クエストモーション種類 */
	public enum QUEST_TYPE
	{
		NONE = 0,		// 0. 無し
		START,  		// 1. スタート
		CLEAR, 			// 2. クリア
		FAILED,			// 3. 失敗
		DANGER,			// 4. キケン
		TIMEUP,			// 5. タイムアップ
	}

	/** メインロックオンマーク取得 */
	public GameObject LockOn
	{
		get{ return m_LockOn; }
	}

	/** 敵ロックオンマーク取得 */
	public GameObject LockOnEnemy{
		get{ return m_LockOnEnemy; }
	}

	/** 敵ロックオンマーク取得 */
	public GameObject LockOnTarget{
		get{ return m_LockOnTarget; }
	}

	/** ダメージ用カメラ取得 */
	public Camera TextCamera{
		get{ return m_TextCamera; }
	}

	/** ステータスアイコン取得 */
	public StatusIcon StatusIcon{
		get{ return m_StatusIcon; }
	}

	/** ダメージテキスト用オブジェクト */
	public GameObject DamageObj{
		get{ return m_DamageObj; }
	}

	/** ヒットエフェクト取得 */
	public GameObject HitEffect(int no){
		// There is no bounds check: no must be below the serialized array's length, which defaults
		// to four entries, or the indexer throws.
		return m_HitEffect[no];
	}

	/** ガードエフェクト取得 */
	public GameObject GardEffect{
		get{ return m_GardEffect; }
	}

	/** 回復エフェクト取得 */
	public GameObject HealEffect{
		get{ return m_HealEffect; }
	}

	/** 治療エフェクト取得 */
	public GameObject MedicalEffect{
		get{ return m_MedicalEffect; }
	}

	/** ステータスアップエフェクト取得 */
	public GameObject StatusUpEffect{
		get{ return m_StatusUpEffect; }
	}

	/** ステータスダウンエフェクト取得 */
	public GameObject StatusDownEffect{
		get{ return m_StatusDownEffect; }
	}

	/** ポイズンエフェクト取得 */
	public GameObject PoizonEffect{
		get{ return m_PoizonEffect; }
	}

	/** スタンエフェクト取得 */
	public GameObject StunEffect{
		get{ return m_StunEffect; }
	}

	/** スリープエフェクト取得 */
	public GameObject SleepEffect{
		get{ return m_SleepEffect; }
	}

	/** フリーズエフェクト取得 */
	public GameObject FreezEffect{
		get{ return m_FreezEffect; }
	}

	/** ストップエフェクト取得 */
	public GameObject StopEffect{
		get{ return m_StopEffect; }
	}

	/** カーニバルエフェクト取得 */
	public GameObject CarnivalEffect{
		get{ return m_CarnivalEffect; }
	}

	/** パラライズエフェクト取得 */
	public GameObject ParalysisEffect{
		get{ return m_ParalysisEffect; }
	}

	/** リエスエフェクト取得 */
	public GameObject RiesEffect{
		get{ return m_RiesEffect; }
	}

	/** ゲインエフェクト取得 */
	public GameObject GainEffect{
		get{ return m_GainEffect; }
	}

	/** リヴィアルエフェクト取得 */
	public GameObject RevialEffect{
		get{ return m_RevialEffect; }
	}

	/** リヴェンジエフェクト取得 */
	public GameObject RevengeEffect{
		get{ return m_RevengeEffect; }
	}

	/** コンセントレイトエフェクト取得 */
	public GameObject ConcentrateEffect{
		get{ return m_ConcentrateEffect; }
	}

	/** フィニッシュエフェクト取得 */
	public GameObject FinishEffect{
		get{ return m_FinishEffect; }
	}

	void Start()
	{
		// Finds the object named BattleMain once by name; Update dereferences m_BattleMain without
		// a null check, so the scene must contain that object with a BattleMain component.
		m_BattleMain = GameObject.Find("BattleMain").GetComponent<BattleMain>();
		m_state = null;
	}

	void Update()
	{
		// 時間進行がある場合
		if( m_QuestLogoDirection.GetStateNumber() == 4 )
		{
			// While the logo motion reports state 4, a paused battle pauses it and returns early,
			// which also skips m_state for that frame; otherwise the logo resumes and follows the
			// battle speed.
			if( m_BattleMain.GetPause == true )
			{
				m_QuestLogoDirection.Pause();
				return;
			}else{
				m_QuestLogoDirection.PauseRelese();
				m_QuestLogoDirection.SpeedChange( m_BattleMain.GetBattleSpeed );
			}
		}

		// Runs the active state delegate, if any, after the logo has been synchronized with pause
		// and speed.
		if( null != m_state )
			m_state();
	}

	/** クエスト演出開始 */
	public void QuestDirection( int type )
	{
		// Plays the logo motion selected by type without touching m_state, so nothing is notified
		// when it finishes.
		m_QuestLogoDirection.MotionPlay( type );
	}

	/** クエスト演出開始コールバック付き */
	public void QuestDirection( int type, System.Action callback )
	{
		m_QuestLogoDirection.MotionPlay( type );
		m_callback = callback;
		// Calling again before the first callback fires replaces both the callback and the state,
		// so only the latest callback runs.
		m_state = DirectionIsPlay;
	}

	/** クエスト演出再生中チェック */
	public bool QuestDirectionIsPlay()
	{
		// クエスト演出再生中の場合
		if( true == m_QuestLogoDirection.IsPlaying() )
		{
			// 最初のモーションを再生
			m_QuestLogoDirection.MotionPlay( 0 );
			// Returns true when Motion.IsPlaying() reports true, after resetting the logo to
			// motion 0; DirectionIsPlay treats this true result as its signal to fire the
			// callback.
			return true;
		}

		return false;
	}

	/// <summary>
	/// Polled every frame through m_state until QuestDirectionIsPlay returns true, then clears
	/// itself and invokes m_callback once.
	/// </summary>
	void DirectionIsPlay()
	{
		if( true == QuestDirectionIsPlay() )
		{
			// m_state is cleared before the callback runs, so a QuestDirection with callback
			// started inside it stays pending.
			m_state = null;
			m_callback();
		}

	}

	/** ドロップコピー生成 */
	public void DropCopyCreate( int type, int kind, Vector3 pos )
	{
		// Stays null when type is NONE or any value outside BOX_GOLD through GOLD, and in that
		// case the SetActive call below throws NullReferenceException.
		GameObject obj = null;

		// 種類別に取得
		if( (int)DROP_TYPE.BOX_GOLD == type ){		// 金箱

			obj = Instantiate( m_DropBoxGold ) as GameObject;
		}else if( (int)DROP_TYPE.BOX_SILVER == type ){	// 銀箱

			obj = Instantiate( m_DropBoxSilver ) as GameObject;
		}else if( (int)DROP_TYPE.BOX_COPPER == type ){	// 銅箱

			obj = Instantiate( m_DropBoxCopper ) as GameObject;
		}else if( (int)DROP_TYPE.BOX_WOODEN == type ){	// 木箱

			obj = Instantiate( m_DropBoxWooden ) as GameObject;
		}else if( (int)DROP_TYPE.GOLD == type ){	// ゴールド

			obj = Instantiate( m_DropGold ) as GameObject;
		}


		obj.SetActive( true );

		// オブジェクトを倒す場所に置く
		obj.transform.position = pos;
		
		// Only wooden boxes play a motion, chosen by kind; for every other type, kind is ignored.
		if( (int)DROP_TYPE.BOX_WOODEN == type ){	// 木箱

			obj.GetComponent<Motion>().MotionPlay( kind );
		}
	}

	/** カットイン開始 */
    public void CutInStart(Texture tex, string name)
    {
        // Shows the panel before playing motion 1; GetCutInMotionEnd returns false while the panel
        // is inactive, so this activation is what lets it report an end.
        m_CutIn.SetActive(true);
        // A null texture keeps whatever texture the panel showed last.
        if (null != tex)
        {
            m_CutInTex.mainTexture = tex;
        }
        m_CutInSkillName.text = name;
        m_CutInMotion.MotionPlay(1);
    }

	/** カットインヘルパー開始 */
	public void CutInHelperStart( Texture tex, string name )
	{
		m_CutInHelper.SetActive( true );
		if( null != tex)
		{
			m_CutInHelperTex.mainTexture = tex;
		}
		m_CutInHelperSkillName.text = name;
		m_CutInHelperMotion.MotionPlay( 1 );
	}

	/** カットインモーション再生中かチェック */
    public bool GetCutInMotionEnd()
    {
        // Returns false at once when no cut-in has been started, or when an earlier true result
        // already hid it.
        if (false == m_CutIn.activeSelf)
        {
            return false;
        }
        // カットイン演出再生中の場合
        if (true == m_CutInMotion.IsPlaying())
        {
            // 最初のモーションを再生
            m_CutInMotion.MotionPlay(0);
            // Resets to motion 0 and hides the panel, so the next poll returns false until
            // CutInStart runs again.
            m_CutIn.SetActive(false);
            return true;
        }

        return false;
    }

	/** カットインモーション再生中かチェック */
	public bool GetCutInHelperMotionEnd()
	{
		if( false == m_CutInHelper.activeSelf )
		{
			return false;
		}
		// カットイン演出再生中の場合
		if( true == m_CutInHelperMotion.IsPlaying() )
		{
			// 最初のモーションを再生
			m_CutInHelperMotion.MotionPlay( 0 );
			// Same reset-and-hide sequence as GetCutInMotionEnd, applied to the helper panel so
			// the two cut-ins are tracked independently.
			m_CutInHelper.SetActive( false );
			return true;
		}
		
		return false;
	}
}
