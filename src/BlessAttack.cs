/*
 * Carries a blessing's damage and delivers it to units through BattleMain. SetDamageInfo stores
 * the unit, the skill and a UnitSe built from the parent Bless. SendDamageInfo then either
 * requests a battle reset or applies the DamageInfo to the units chosen by the skill's Target,
 * with a push vector read from the skill parameters.
 */
using UnityEngine;

public class BlessAttack : MonoBehaviour {
	
	string			m_Str;
	BattleMain		m_BattleMain;
	DamageInfo		m_DamageInfo = new DamageInfo();

	// Use this for initialization
	void Awake ()
	{
		m_Str = "MainData";
		m_DamageInfo.ObjectID = GetInstanceID();

		GameObject battleMain = GameObject.Find("BattleMain");
		if( battleMain )
		{
			m_BattleMain = battleMain.GetComponent<BattleMain>();
		}
	}

	void Start()
	{
	}
	
	public void SendDamageInfo()
	{
		//ダメージ情報をリストに入れる処理。詳細はアニメーションイベントから
		if( null == m_DamageInfo.SkillData ) 	{		return;		}
		// ActionPattern 8 deals no hits; it only asks BattleMain for a battle reset when any
		// parameter slot has case 38.
		if( m_DamageInfo.SkillData.ActionPattern == 8 )
		{
			for(int i=0; i<Skill.PARAM_MAX; i++)
			{
				if(m_DamageInfo.SkillData.GetParamCase(i) == 38)
				{
					m_BattleMain.SetBattleReset();
					break;
				}
			}
		}
		else
		{
			if( null == m_BattleMain ) {		return;		}
			// Target 4 hits character units, 5 hits only active enemy units, and 8 hits both; any
			// other target hits nobody.
			if( m_DamageInfo.SkillData.Target == 4 )
			{
				m_DamageInfo.PushVector = PushVecter( m_DamageInfo.Unit, m_DamageInfo.SkillData );

				foreach( UnitMain acter in m_BattleMain.GetCharacterUnit() )
				{
					if( null == acter ) {	continue;	}
					acter.HitReceive( m_DamageInfo );
				}
			}
			else if( m_DamageInfo.SkillData.Target == 5 )
			{
				m_DamageInfo.PushVector = PushVecter( m_DamageInfo.Unit, m_DamageInfo.SkillData );

				foreach( UnitMain acter in m_BattleMain.GetEnemyUnit() )
				{
					if( null == acter ) {	continue;	}
					if( !acter.gameObject.activeSelf ) {						continue;						}
					acter.HitReceive( m_DamageInfo );
				}
			}
			else if( m_DamageInfo.SkillData.Target == 8 )
			{
				m_DamageInfo.PushVector = PushVecter( m_DamageInfo.Unit, m_DamageInfo.SkillData );

				foreach( UnitMain acter in m_BattleMain.GetCharacterUnit() )
				{
					if( null == acter ) {	continue;	}
					acter.HitReceive( m_DamageInfo );
				}
				foreach( UnitMain acter in m_BattleMain.GetEnemyUnit() )
				{
					if( null == acter ) {	continue;	}
					if( !acter.gameObject.activeSelf ) {						continue;						}
					acter.HitReceive( m_DamageInfo );
				}
			}
		}
	}

	private Vector3 PushVecter( Unit p, Skill sk )
	{
		float id	= 0.0f;
		float param	= 0.0f;

		// Case 8 gives the direction code and case 7 its size; if a case appears twice, the later
		// slot wins.
		for(int i=0; i<Skill.PARAM_MAX; i++)
		{
			if(sk.GetParamCase(i) == 8)
			{
				id = sk.GetParam( i );
			}
			if(sk.GetParamCase(i) == 7)
			{
				param = sk.GetParam( i );
			}
		}

		Vector3 vec = new Vector3();

		// Codes 1 and 2 push along +x and −x, 3 and 4 along +z and −z, 5 and 6 along +y and −y.
		// Code 4 with size 2 gives (0, 0, -2), and any other code leaves the zero vector.
		if( id == 1 )
		{
			vec.Set( param, 0.0f, 0.0f );
		}
		else if( id == 2 )
		{
			vec.Set( - param, 0.0f, 0.0f );
		}
		else if( id == 3 )
		{
			vec.Set( 0.0f, 0.0f, param );
		}
		else if( id == 4 )
		{
			vec.Set( 0.0f, 0.0f, - param );
		}
		else if( id == 5 )
		{
			vec.Set( 0.0f, param, 0.0f );
		}
		else if( id == 6 )
		{
			vec.Set( 0.0f, - param, 0.0f );
		}

		return( vec );
	}


	public void SetDamageInfo( Unit unit, Skill sk )
	{
		m_DamageInfo.Unit = unit;
		m_DamageInfo.SkillData = sk;

		GameObject Obj = base.transform.GetComponentInParent<Bless>().gameObject;
		m_DamageInfo.UnitSe = new UnitSe( Obj );
	}
}
