/*
 * Runs the princess blessing sequence. Start registers with BattleMain, builds a Unit whose HP
 * comes from the player's level, and fills the name and line labels of a frame placed under
 * m_Window. SetData then hands that Unit and the princess skill to every BlessAttack child.
 * StartMotion loads the princess model, and its callback StartWait plays motion 1 on the base,
 * camera and princess and points Update at MainUpdate to watch for a skip touch. EndMotion applies
 * the damage, resets the three motions to 0, unloads the model and deactivates the object.
 */
using UnityEngine;

public class Bless : MonoBehaviour
{
	[SerializeField]
	GameObject	m_Window = null;
	Motion		m_BaseMotion;		// ハッシ演出制御
	Motion		m_CameraMotion;		// ハッシ演出制御
	BlessPrinsessMotion	m_PrinsessMotion;	// 姫動作

	BlessAttack	m_BlessAttack;
	GameObject	m_BlessFlame;	//祝福演出
	Unit		m_Unit = null;					//演出だけど、計算で使う

	bool	m_Skip;		// 演出スキップ

	/// <summary>
	/// Per-frame handler run by Update; null until StartWait sets it and again after EndMotion.
	/// </summary>
	System.Action		m_state;

	public Unit Unit
	{
		get
		{
			return m_Unit;
		}
	}

	// Use this for initialization
	void Start()
	{
		Bless Ins = base.GetComponentInChildren<Bless>();

		//バトルメインに自己登録する。
		GameObject battleMain = GameObject.Find("BattleMain");
		if( battleMain )
		{
			battleMain.SendMessage( "SetBless", Ins );
		}

		int	hp = 0;
		int physicalPower = 0;
		int magicPower = 0;
		int defense = 0;
		int mdefense = 1;
		int blockrate = 0;
		int movePower = 1;
		int moveHeight = 1;
		int movementMethod = 0;

		// レベル依存、姫が未設定（通常Noneや敵は除外）ならレベルを設定
		if ( null != DataManager.Instance.User )
		{
			// HP grows by 156 per level above 1: level 10 gives 3000 + 9 × 156 = 4404. Without a
			// user it stays 0.
			hp = 3000 + ( DataManager.Instance.User.Lv - 1 ) * 156;
		}

		Parameter Param = new Parameter( moveHeight, movePower, hp, physicalPower, magicPower, movementMethod, blockrate );

		AttributeData Attribute = new AttributeData(-1,-1,-1,-1,defense,mdefense,0);
		EntrySkill Skill = new EntrySkill(null,null,null,null,null,null,null);

		Unit TempUnit = new Unit(null,null,null,null,null,null,Skill,Param,Attribute,0,false,-1,-1);
		m_Unit = new Unit(TempUnit);

		//エフェクトの値セットアップ
		m_Unit.SetParam(0);

		m_BaseMotion = base.transform.FindChild("Base").GetComponentInChildren<Motion>();
		m_CameraMotion = base.transform.FindChild("Camera").GetComponentInChildren<Motion>();
		m_PrinsessMotion = base.transform.FindChild("Princess/Base").GetComponentInChildren<BlessPrinsessMotion>();
		m_BlessAttack = base.transform.GetComponentInChildren<BlessAttack>();

		if ( null != m_Window )
		{
			Object Temp = Resources.Load("Battle/Bless/Bless_Flame");
			m_BlessFlame = Object.Instantiate(Temp) as GameObject;

			m_BlessFlame.transform.parent = m_Window.transform;
			m_BlessFlame.transform.localPosition = Vector3.zero;
			m_BlessFlame.transform.localScale = Vector3.one;

			UILabel label = m_BlessFlame.transform.FindChild( "NameFrame/NameLabel" ).GetComponent<UILabel>();
			label.text = DataManager.Instance.User.Princess.Name;

			//セリフ設定処理。
			if( null != BattleData.GetPrincess() )
			{
				MstPrincessWordDetail Word = DataManager.Instance.User.Princess.GetBlessWord(BattleData.GetPrincessSkill().Code);
            	if ( null != Word )
            	{
					UILabel serif = m_BlessFlame.transform.FindChild( "SerifLabel" ).GetComponent<UILabel>();
					serif.text = Word.Text;
				}
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		if( null != m_state )
		{
			m_state();
		}
	}

	//マスターセット
	public void SetData()
	{
		//計算したいので、技をセットして、effectに登録しとく
		m_Unit.NowStatus.NowSkill = BattleData.GetPrincessSkill();
		// These values are written onto the object GetPrincessSkill returns, before it is handed
		// to the attacks.
		m_Unit.NowStatus.NowSkill.SkillType = 7;
		m_Unit.NowStatus.NowSkill.HitEffectNo = 2;

		BlessAttack[] attack =  gameObject.GetComponentsInChildren<BlessAttack>();
		foreach( BlessAttack data in attack )
		{
			data.SetDamageInfo(m_Unit,m_Unit.NowStatus.NowSkill);
		}
	}

	//ハッシ演出遷移　準備
	public void StartMotion()
	{
		gameObject.SetActive(true);

		// StartWait is passed as the load callback of the Live2D controller, so playback starts
		// from there rather than here.
		m_PrinsessMotion.PrincessLoad( StartWait );
	}

	//動作終了待ち
	public bool IsMotion()
	{
		// True only while all three motions report playing; the first one to stop makes this
		// false.
		if( !m_BaseMotion.IsPlaying() )
			return false;

		if( !m_CameraMotion.IsPlaying() )
			return false;

		if( !m_PrinsessMotion.IsPlaying() )
			return false;

		return true;
	}

	//ハッシ演出終了　後片付け
	public void EndMotion()
	{
		// Only the BlessAttack found in Start sends its damage, although SetData filled every
		// BlessAttack child.
		m_BlessAttack.SendDamageInfo();
		m_BaseMotion.MotionPlay(0);
		m_CameraMotion.MotionPlay(0);
		m_PrinsessMotion.MotionPlay(0);
		m_PrinsessMotion.PrincessUnLoad();
		gameObject.SetActive(false);
		
		m_state = null;
	}

	//スキップ
	void MainUpdate()
	{
		// Set by the first skip and cleared again in StartWait for the next run.
		if( m_Skip )
			return;	// 二度と通らないように

		if( m_BaseMotion.IsSkip && GameTouch.GetTouch(1) )
		{
			// The base motion is sped up rather than stopped, while the camera and princess are
			// stopped at once.
			m_BaseMotion.SpeedChange(30f);
			m_CameraMotion.SkipMotionStop();
			m_PrinsessMotion.SkipMotion();
			m_Skip = true;

			SoundManager.Instance.StopAllSE();
		}
	}
    
	//ハッシ
	void StartWait()
	{
        //ボイスを鳴らす
		Princess Princess = BattleData.GetPrincess();
		if( Princess != null )
		{
	        MstPrincessWordDetail Word = DataManager.Instance.User.Princess.GetBlessWord(BattleData.GetPrincessSkill().Code);
			if( null != Word )
			{
	            SoundManager.Instance.PlayVoice(Word.Voice);
			}
		}

		m_BaseMotion.MotionPlay( 1 );
		m_CameraMotion.MotionPlay( 1 );
		m_PrinsessMotion.MotionPlay( 1 );
		// スキップフラグオフ
		m_Skip = false;

		m_state = MainUpdate;
	}
}
