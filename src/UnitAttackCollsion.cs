/*
 * Applies an attack's DamageInfo to units whose MainData collider overlaps this trigger, and does
 * nothing until that info has both a Unit and SkillData. SetType, SetDamageInfo, SetDamageSkill
 * and SetInstanceID fill in that info. Each OnTriggerStay filters the other collider by tag
 * according to the skill's target kind and by self or non-self. It then computes a push vector and
 * calls the target's UnitMain.HitReceive.
 */
using UnityEngine;
using System;

public class UnitAttackCollsion : MonoBehaviour {
	/// <summary> タグ比較用文字列 </summary>
	private string m_Str;
	/// <summary> タグ比較用文字列 </summary>
	private string m_ComStr;
	/// <summary> ダメージ情報 </summary>
	private DamageInfo m_DamageInfo = new DamageInfo();

	private void Awake(){
		m_ComStr = "Untagged";
		m_Str = "MainData".ToString();
	}

	private void Start(){
	}

	//============================================
	// 当たり判定
	//============================================
	private void OnTriggerStay( Collider other ){
		//情報がなかった場合は処理しない
		if ( m_DamageInfo.Unit == null )return;
		if ( m_DamageInfo.SkillData == null )return;
		//MainDataのみが対象
		if( !m_Str.Equals( other.name ) )return;
		//相手が攻撃対象となるか
		if ( m_DamageInfo.SkillData.Target == Skill.TARGET.ENEMY_SINGLE ||
		     m_DamageInfo.SkillData.Target == Skill.TARGET.ENEMY_AREA||
		     m_DamageInfo.SkillData.Target == Skill.TARGET.ENEMY_WIDE||
		     m_DamageInfo.SkillData.Target == Skill.TARGET.GIMMICK ){
			// Enemy-side targets must carry the tag chosen by SetType, which stays Untagged until
			// SetType runs. A target kind outside both lists skips the tag check entirely.
			if( !other.CompareTag(m_ComStr) ){
				return;
			}
		}
		else if ( m_DamageInfo.SkillData.Target == Skill.TARGET.PLAYER_SINGLE ||
		          m_DamageInfo.SkillData.Target == Skill.TARGET.ALL_SINGLE ||
		          m_DamageInfo.SkillData.Target == Skill.TARGET.ONESELF||
		          m_DamageInfo.SkillData.Target == Skill.TARGET.FRIEND_WIDE ){
			if( !other.CompareTag(gameObject.tag) ){
				return;
			}
		}

		// Self and non-self are told apart by comparing the UnitMain found above each collider.
		// Both must exist, or GetInstanceID is called on null and throws.
		if ( m_DamageInfo.SkillData.Target == Skill.TARGET.ONESELF ){
			//自分以外だった場合
			if( other.GetComponentInParent<UnitMain>().GetInstanceID() != transform.GetComponentInParent<UnitMain>().GetInstanceID() ){
				return;
			}
		}
		else if (m_DamageInfo.SkillData.Target == Skill.TARGET.FRIEND_WIDE) {
			//自分だった場合
			if( other.GetComponentInParent<UnitMain>().GetInstanceID() == transform.GetComponentInParent<UnitMain>().GetInstanceID()){
				return;
			}
		}
		//プッシュベクトルを計算
		m_DamageInfo.PushVector = PushVecter( m_DamageInfo.Unit,m_DamageInfo.SkillData );
		//ダメージを与える
		other.transform.GetComponentInParent<UnitMain>().HitReceive( m_DamageInfo );
		
		// The object clears its particles and destroys itself after a hit only when SetInstanceID
		// was given this GameObject's own instance ID. Otherwise HitReceive is called again on
		// every physics step the overlap lasts.
		if( this.gameObject.GetInstanceID() == m_DamageInfo.ObjectID ){
			if ( null != this.gameObject.particleSystem ){
				this.gameObject.particleSystem.Clear();
			}
			Destroy( this.gameObject );
		}
	}
//============================================
// パラメータ処理
//============================================
	//============================================
	// プッシュベクトル計算
	//============================================
	private Vector3 PushVecter( Unit p,Skill sk ){
		// Scans every parameter slot: the last one marked SKILL_MULTI gives the direction code and
		// the last SKILL_PUSH_VALUE gives the strength. Without a direction code multi stays 0,
		// and the result is the zero vector, as for any code outside 1 to 6.
		float multi = 0.0f;	//スカラー
		float value = 0;		//プッシュ値
		//パラメータ1～10
		for( int i = 0;i < Skill.PARAM_MAX;i++ ){
			//倍率をとる
			if ( sk.GetParamCase( i ) == Skill.Case.SKILL_MULTI ){
				multi = sk.GetParam( i );
			}
			//プッシュ値をとる
			if ( sk.GetParamCase( i ) == Skill.Case.SKILL_PUSH_VALUE ){
				value = sk.GetParam( i );
			}
		}
		Vector3 vecter = new Vector3();
		//右
		if( multi == 1 ){
			// Code 1 pushes the way the attacker faces and code 2 the opposite way. If Look is
			// neither LEFT nor RIGHT, the vector stays zero.
			if( p.NowStatus.Look == Status.LOOK.LEFT ){
				vecter.Set( -value,0,0 );
			}
			else if( p.NowStatus.Look == Status.LOOK.RIGHT ){
				vecter.Set( value,0,0 );
			}
		}
		//左
		else if( multi == 2 ){
			if( p.NowStatus.Look == Status.LOOK.LEFT ){
				vecter.Set( value,0,0 );
			}
			else if( p.NowStatus.Look == Status.LOOK.RIGHT ){
				vecter.Set( -value,0,0 );
			}
		}
		//奥
		else if( multi == 3 ){
			vecter.Set( 0,0,value );
		}
		//手前
		else if( multi == 4 ){
			vecter.Set( 0,0,-value );
		}
		//斜め上
		else if( multi == 5 ){
			if( p.NowStatus.Look == Status.LOOK.LEFT ){
				// Example: value 10 facing right gives (2, 10, 0); facing left gives (-2, 10, 0).
				vecter.Set( -(value*0.2f),value,0 );
			}
			else if( p.NowStatus.Look == Status.LOOK.RIGHT ){
				vecter.Set( value*0.2f,value,0 );
			}
		}
		//上
		else if( multi == 6 ){
			// Code 6 yields (0, value, 0).
			vecter.Set( 0,value,0 );
		}
		return vecter;
	}
//============================================
// 内部処理
//============================================
	//============================================
	// 攻撃側の種類セット
	//============================================
	private void SetType( Status.TYPE type ){
		// Players aim at Enemy, while enemies and gimmicks aim at CharacterUnit. Any other type
		// leaves m_ComStr unchanged.
		if( type == Status.TYPE.PLAYER ){
			m_ComStr = "Enemy";
		}
		else if( type == Status.TYPE.ENEMY ){
			m_ComStr = "CharacterUnit";
		}
		else if( type == Status.TYPE.GIMMICK ){
			m_ComStr = "CharacterUnit";
		}
	}
	//============================================
	// ダメージ情報セット
	//============================================
	private void SetDamageInfo( UnitMain unit ){
		m_DamageInfo.Unit = unit.Unit;
		// Throws if the unit has no child named MainData. CollsionID below stores this component's
		// ID, not the GameObject's.
		m_DamageInfo.Object = unit.gameObject.transform.FindChild( "MainData" ).gameObject;
		m_DamageInfo.SkillData = unit.Unit.NowStatus.NowSkill;
		m_DamageInfo.CollsionID = this.GetInstanceID();
		m_DamageInfo.UnitSe = unit.UnitSe;
	}
	//============================================
	// スキルデータセット
	//============================================
	private void SetDamageSkill( Skill sk ){
		m_DamageInfo.SkillData = sk;
	}
	//============================================
	// インスタンスID
	//============================================
	private void SetInstanceID( int id ){
		m_DamageInfo.ObjectID = id;
	}
}
