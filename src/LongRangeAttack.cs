/*
 * Fires volleys of projectiles described by the sibling AttachLongRange component and moves them
 * until they expire. Update watches m_Start, and on each change from false to true CreateInstance
 * clones the configured object into free slots of the parallel per-slot arrays, filling at most
 * m_Number slots and setting each one's type, velocity and lifetime. Every unpaused frame
 * InstanceMove moves each live projectile by its type and destroys it on timeout, on dropping
 * below y 0 or on leaving the camera's vertical view. A null slot is free.
 */
using UnityEngine;

public class LongRangeAttack : MonoBehaviour
{

	private		GameObject[]				m_InstanceObject;
	private		Vector3[]					m_InstanceVector;
	private		float[]						m_InstanceTime;
	private		AttachLongRange.LONGRANGE_TYPE[]		m_InstanceType;
	private		float[]						m_InstanceMoveX;
	private		float[]						m_InstanceMoveY;

	private		BattleMain					m_BattleMain;
	private		UnitMain					m_UnitMain;
	private		AttachLongRange				m_AttachLongRnage;
	/// <summary>
	/// Last seen value of m_Start, so keeping m_Start true fires only one volley.
	/// </summary>
	private		bool						m_BufStart;		// フラグ
	
	public bool		GetActiveMove()
	{
		// Destroyed projectiles compare equal to null in Unity, so this returns false once every
		// fired projectile has been destroyed.
		foreach( GameObject obj in m_InstanceObject )
		{
			if( null != obj )
			{
				return true;
			}
		}
		
		return false;
	}

	// Use this for initialization
	void Start ()
	{	
		m_AttachLongRnage			= GetComponent<AttachLongRange>();

		// Three slots per shot let up to three volleys be in flight at once, and a volley fired
		// while slots are taken fills only the free ones.
		int num	= m_AttachLongRnage.m_Number * 3;

		m_InstanceObject	= new GameObject[num];
		m_InstanceVector	= new Vector3[num];
		m_InstanceTime		= new float[num];
		m_InstanceType		= new AttachLongRange.LONGRANGE_TYPE[num];

		// Arc state is read only for TARGET_CAVE instances, and that type can only arise when the
		// configured type is TARGET_CAVE.
		if( AttachLongRange.LONGRANGE_TYPE.TARGET_CAVE == m_AttachLongRnage.m_Type )
		{
			m_InstanceMoveX		= new float[num];
			m_InstanceMoveY		= new float[num];
		}

		
		// ユニットオブジェクト
		m_UnitMain					= GetComponentInParent<UnitMain>();
		
		// バトルメインオブジェクト
		m_BattleMain				= m_UnitMain.BattleMain;
	}
	
	// Update is called once per frame
	void Update ()
	{

		if( null != m_BattleMain )
		{
			// ポーズだったら更新させない
			if( true == m_BattleMain.GetPause )
			{
				return;
			}
		}


		// While paused neither branch runs, so a start that is raised and lowered during a pause
		// fires nothing.
		if( true == m_AttachLongRnage.m_Start && false == m_BufStart )
		{
			CreateInstance();
			m_BufStart	= true;
		}
		else if( false == m_AttachLongRnage.m_Start )
		{
			m_BufStart = false;
		}

		InstanceMove();
	}

	private void CreateInstance()
	{
		Vector3				move;
		int					b;
		Quaternion			q;
		int					a, s;
		float				u, t;
		int					y		= 0;
		Collider			com;
		GameObject			origin;

		if( null == m_AttachLongRnage.m_Object.GetComponent<AttachEffect>() )
		{
			origin = m_AttachLongRnage.m_Object;
		}
		else
		{
			origin	= m_AttachLongRnage.m_Object.GetComponent<AttachEffect>().GetInstanceObject;
		}


		// Walks the slots in order and skips filled ones. It stops once y, the number of shots
		// made in this volley, reaches m_Number.
		for( int i = 0; i < m_InstanceObject.Length; i++ )
		{
			if( null != m_InstanceObject[i] )
			{
				continue;
			}
			m_InstanceObject[i]	= (GameObject)Instantiate( origin, origin.transform.position, Quaternion.identity );
            
			m_InstanceObject[i].SetActive( true );
            
			com				= m_InstanceObject[i].GetComponentInChildren<Collider>();
			if( null != com )
			{
				com.enabled	= true;
			}

			Transform[]		Trans		= m_InstanceObject[i].GetComponentsInChildren<Transform>( true );
			foreach( Transform ns in Trans )
			{
				ns.gameObject.SetActive( true );
			}

			// パーティクルの場合は回転を足す
			if( null != m_InstanceObject[i].particleSystem )
			{
				m_InstanceObject[i].transform.localRotation	= origin.transform.localRotation;
			}


			// Damage info goes only to clones with UnitAttackCollsion fired by a shooter that has
			// a Unit. Non-piercing shots also receive their own instance ID.
			if( null != m_UnitMain.Unit )
			{
				UnitAttackCollsion		atk = m_InstanceObject[i].GetComponent<UnitAttackCollsion>();
				if( null != atk )
				{
					m_InstanceObject[i].SendMessage( "SetDamageInfo", m_UnitMain );
					m_InstanceObject[i].SendMessage( "SetType", m_UnitMain.Unit.NowStatus.Type );

					// 貫通じゃなかったら
					if( false == m_AttachLongRnage.m_Pierce )
					{
						m_InstanceObject[i].SendMessage( "SetInstanceID", m_InstanceObject[i].GetInstanceID() );
					}
				}
			}

			move					= Vector3.zero;

			switch( m_AttachLongRnage.m_Type )
			{
			case AttachLongRange.LONGRANGE_TYPE.STRAIGHT:
			case AttachLongRange.LONGRANGE_TYPE.TARGET_STRAIGHT:
			case AttachLongRange.LONGRANGE_TYPE.TARGET_CAVE:
				// The spread alternates sides by slot index with s = i/2. Slots 0 and 1 get no
				// offset, slot 2 gets +m_Space, slot 3 gets -m_Space and slot 4 gets +2*m_Space.
				// The offsets follow slot numbers, not the shot count.
				a	= i % 2;
				s	= i/2;
				if( 0 == a )
				{
					move.x	+= m_AttachLongRnage.m_Space.x * s;
					move.y	+= m_AttachLongRnage.m_Space.y * s;
					move.z	+= m_AttachLongRnage.m_Space.z * s;
				}
				else
				{
					move.x	-= m_AttachLongRnage.m_Space.x * s;
					move.y	-= m_AttachLongRnage.m_Space.y * s;
					move.z	-= m_AttachLongRnage.m_Space.z * s;
				}
				break;
			// 一番一定のポジションへ向かう処理
			case AttachLongRange.LONGRANGE_TYPE.TARGET_APPOINT:
				// Each shot of the volley takes the next m_Appoint entry, so m_Appoint needs at
				// least m_Number entries.
				move	= m_AttachLongRnage.m_Appoint[y];
				break;
			}

			m_InstanceObject[i].transform.localPosition += move;


			m_InstanceType[i]		= m_AttachLongRnage.m_Type;

			// Water-pressure shots aim at the target object, or else at a point 3 units ahead in
			// the facing direction (left when there is no Unit), at height 0.1. A particle
			// component drives them, and InstanceMove only counts down their life.
			if( AttachLongRange.LONGRANGE_TYPE.HYDRO_PRESSURE == m_InstanceType[i] )
			{
				if( null != m_UnitMain.ApointObject )
				{
					move				= m_UnitMain.ApointObject.transform.position;
				}
				else
				{
					move			= transform.position;
					if( null == m_UnitMain.Unit )
					{
						move.x			+= -3.0f;			
					}
					else if( BattleData.LOOK_DIRECTION.LEFT == m_UnitMain.Unit.NowStatus.Look )
					{
						move.x			+= -3.0f;
					}
					else
					{
						move.x			+= 3.0f;
					}
				}

				move.y			= 0.1f;

				BattleParticleMotion		par = m_InstanceObject[i].GetComponentInChildren<BattleParticleMotion>();
				if( null != par )
				{
					par.Play( m_UnitMain, move, 1 );
				}
				else
				{
					BattleParticle parti	= m_InstanceObject[i].GetComponentInChildren<BattleParticle>();
					if( null != parti )
					{
						parti.Play( m_UnitMain, move, false );
					}
				}
			}
			else if( AttachLongRange.LONGRANGE_TYPE.FIRE_BALL == m_InstanceType[i] )
			{
				// The fire ball's direction is m_PointAngle with x mirrored to the facing, minus
				// the origin's local position, normalized to length 1.
				if( null == m_UnitMain.Unit )
				{
					move.x		= -m_AttachLongRnage.m_PointAngle.x;
				}
				else if( BattleData.LOOK_DIRECTION.LEFT == m_UnitMain.Unit.NowStatus.Look )
				{
					move.x		= -m_AttachLongRnage.m_PointAngle.x;
				}
				else
				{
					move.x		= m_AttachLongRnage.m_PointAngle.x;
				}
				move.y		= m_AttachLongRnage.m_PointAngle.y;
				move.z		= m_AttachLongRnage.m_PointAngle.z;
				move		-= origin.transform.localPosition;
				
				// 正規化する
				move.Normalize();
			}
			// 一定の先に飛んでいく
			else if( null == m_UnitMain.ApointObject || AttachLongRange.LONGRANGE_TYPE.STRAIGHT == m_AttachLongRnage.m_Type )
			{
				// Without a target, or for STRAIGHT, the direction is unit x toward the facing.
				// Facing right, LookRotation gives yaw 90, so the clone's euler angles become (0,
				// 180, 0).
				if( null == m_UnitMain.Unit )
				{
					move.x	= -0.1f;
				}
				else if( BattleData.LOOK_DIRECTION.LEFT == m_UnitMain.Unit.NowStatus.Look )
				{
					move.x	= -0.1f;
				}
				else
				{
					move.x	= 0.1f;
				}
				move.y	= 0.0f;
				move.z	= 0.0f;

				// 正規化する
				move.Normalize();

				// Yの回転を調整
				q		= Quaternion.LookRotation( move );
				m_InstanceObject[i].transform.eulerAngles = new Vector3( q.eulerAngles.z, q.eulerAngles.y + 90.0f, q.eulerAngles.x );

				// ターゲットが居ない場合 or ランダムの場合
				switch( m_InstanceType[i] )
				{
				// 最初の一体はランダム処理はなし それ以降はランダム処理があります
				case AttachLongRange.LONGRANGE_TYPE.TARGET_RANDOM:
					if( 0 == y )
					{
						u	= 0.0f;
					}
					else
					{
						// move is a unit vector here, so t equals m_Random. The first shot of a
						// volley gets no deviation.
						t	= move.magnitude	* m_AttachLongRnage.m_Random;
						u	= UnityEngine.Random.Range( t,-t );
					}

					if( null == m_UnitMain.Unit )
					{
						// Adding 3 after normalizing makes the x speed 4: facing right, move
						// becomes (4, u, u), and the rotation already set is not updated.
						move.x	+= -3.0f;
					}
					else if( BattleData.LOOK_DIRECTION.LEFT == m_UnitMain.Unit.NowStatus.Look )
					{
						move.x	+= -3.0f;
					}
					else
					{
						move.x	+= 3.0f;
					}

					move.y		+= u;
					move.z		+= u;
					break;
				// ターゲットが居ないのでストレートに変更
				case AttachLongRange.LONGRANGE_TYPE.TARGET_CAVE:
					m_InstanceType[i]	= AttachLongRange.LONGRANGE_TYPE.TARGET_STRAIGHT;
					break;
				}
			}
			// 一定ポジションへ直接行くように
			else
			{
				// Aims from the origin at the target's position raised by half of its child
				// BoxCollider's size.y, so the target needs a BoxCollider child.
				move.x	= m_UnitMain.ApointObject.transform.position.x   - origin.transform.position.x;
				move.y	= m_UnitMain.ApointObject.transform.position.y 
					+ m_UnitMain.ApointObject.GetComponentInChildren<BoxCollider>().size.y * 0.5f
					- origin.transform.position.y;
				move.z	= m_UnitMain.ApointObject.transform.position.z - origin.transform.position.z;

				// 選択したタイプが洞窟だった場合の判定
				if( AttachLongRange.LONGRANGE_TYPE.TARGET_CAVE == m_AttachLongRnage.m_Type )
				{
					// 一定以上の距離だったら
					if( 3.0f > move.magnitude )
					{
						// LongRange型を変更する
						m_InstanceType[i]	= AttachLongRange.LONGRANGE_TYPE.TARGET_STRAIGHT;
					}
					else
					{
						m_InstanceType[i]	= AttachLongRange.LONGRANGE_TYPE.TARGET_CAVE;
					}
				}

				// For a configured cave shot, a distance under 3 switches to a straight shot,
				// while 3 or more keeps the arc.
				switch( m_InstanceType[i] )
				{
				case AttachLongRange.LONGRANGE_TYPE.TARGET_STRAIGHT:
				case AttachLongRange.LONGRANGE_TYPE.TARGET_APPOINT:
					// 正規化する
					move.Normalize();

					// Yの回転を調整
					q		= Quaternion.LookRotation( move );
					m_InstanceObject[i].transform.eulerAngles = new Vector3( q.eulerAngles.z, q.eulerAngles.y + 90.0f, q.eulerAngles.x );

					break;
				case AttachLongRange.LONGRANGE_TYPE.TARGET_CAVE:
					// Arc setup: MoveX holds half the x distance and MoveY holds the launch
					// height. b is the distance divided by m_Speed, truncated and at least 1. For
					// example, 8 units right with speed 1 gives b 8, MoveX 4 and move (1, 0.5, 0).
					m_InstanceMoveX[i]	= move.x / 2.0f;
					m_InstanceMoveY[i]	= origin.transform.position.y;

					b					= (int)( move.magnitude / m_AttachLongRnage.m_Speed );
					
					if( 0 == b )
					{
						b	= 1;
					}

					move.x	/= b;
					move.z	/= b;

					// Y軸方向の計算
					move.y	= Mathf.Pow( m_InstanceMoveX[i], 2 ) / 32.0f;

					break;
				case AttachLongRange.LONGRANGE_TYPE.TARGET_RANDOM:
					// 最初の一体はランダム処理はなし それ以降はランダム処理があります
					if( 0 == y )
					{
						u	= 0.0f;
					}
					else
					{
						t	= move.magnitude	* m_AttachLongRnage.m_Random;
						u	= UnityEngine.Random.Range( t, -t );
					}
					
					move.x	+= u;
					move.y	+= u;
					move.z	+= u;

					break;
				}
			}
			// Every velocity is doubled here, including the arc's y term, so the example above is
			// stored as (2, 1, 0).
			m_InstanceVector[i]		= move;
			m_InstanceVector[i]		*= 2.0f;
            
			m_InstanceTime[i]		= 3.0f;
			
			y		+= 1;
			if( m_AttachLongRnage.m_Number <= y )
			{
				break;
			}
		}
	}
	
	// 動作
	private void InstanceMove()
	{
		if( null == m_InstanceObject )
		{
			return;
		}

		Vector3			move;
		Vector3			AfterVector;
		float			Jump;
		Quaternion		q;

		// 60FPSで固定
		float flame		= Time.deltaTime / BattleData.FrameSecond;
		
		float speed		= 1.0f;
		float delta		= Time.deltaTime;
		if( null != m_BattleMain )
		{
			speed		= m_BattleMain.GetBattleSpeed;
			delta		= m_BattleMain.DeltaTime();
		}
		
		// flame is the elapsed time counted in BattleData.FrameSecond units, for example 2 when a
		// frame lasts twice that long. Without BattleMain, speed falls back to 1 and delta falls
		// back to Time.deltaTime.
		float sp		= m_AttachLongRnage.m_Speed * speed;
		
		// Arcs advance in whole steps: battle speed 1 with flame 2 gives 2 steps, while flame 0.9
		// truncates to 0 and is raised to 1.
		int time		= (int)( speed * flame );
		if( 0 == time )
		{
			time	= 1;
		}

		for( int i = 0; i < m_InstanceObject.Length; i++ )
		{
			if( null == m_InstanceObject[i] )
			{
				continue;
			}

			// パーティクルの場合はカウント以外は何もしない
			if( AttachLongRange.LONGRANGE_TYPE.HYDRO_PRESSURE == m_InstanceType[i] )
			{
				// Water-pressure shots only age here, because their motion comes from the particle
				// component started in CreateInstance.
				m_InstanceTime[i] -= delta;
				if( 0.0f > m_InstanceTime[i] )
				{
					if( null != m_InstanceObject[i].particleSystem )
					{
						m_InstanceObject[i].particleSystem.Clear();
					}

					Destroy( m_InstanceObject[i] );
				}
				continue;
			}

			switch( m_InstanceType[i] )
			{
			case AttachLongRange.LONGRANGE_TYPE.STRAIGHT:
			case AttachLongRange.LONGRANGE_TYPE.TARGET_STRAIGHT:
			case AttachLongRange.LONGRANGE_TYPE.TARGET_RANDOM:
			case AttachLongRange.LONGRANGE_TYPE.TARGET_APPOINT:
			case AttachLongRange.LONGRANGE_TYPE.FIRE_BALL:
				if( null != m_InstanceObject[i].particleSystem )
				{
					m_InstanceObject[i].particleSystem.playbackSpeed = speed;
				}
				move.x = m_InstanceVector[i].x * sp;
				move.y = m_InstanceVector[i].y * sp;
				move.z = m_InstanceVector[i].z * sp;
				
				// 60FPSに置き換える
				move	*= flame;

				// 移動
				m_InstanceObject[i].transform.position += move;
				break;
			case AttachLongRange.LONGRANGE_TYPE.TARGET_CAVE:

				AfterVector		= m_InstanceObject[i].transform.position;

				for( int j = 0; j < time; j++ )
				{
					move			= m_InstanceVector[i];
					// Height is MoveY + v.y - MoveX²/32, where MoveX is read before it shrinks by
					// v.x. With v = (2,1,0) and MoveX 4, the steps sit 0.5, 0.875, 1 and 0.875
					// above the launch height.
					Jump			= Mathf.Pow( m_InstanceMoveX[i], 2 ) / 32.0f;
					move.y			-= Jump;

					m_InstanceMoveX[i] -= move.x;

					// Keeps the position before the last step, so the arrow faces along that step.
					AfterVector		= m_InstanceObject[i].transform.position;
                    m_InstanceObject[i].transform.position = new Vector3( m_InstanceObject[i].transform.position.x + move.x, m_InstanceMoveY[i] + move.y, m_InstanceObject[i].transform.position.z + move.z );
				}

				// 進行方向に狙い撃つように矢印の向きを変える
				q					= Quaternion.LookRotation( m_InstanceObject[i].transform.position - AfterVector );
				q.eulerAngles		= new Vector3( q.eulerAngles.z, q.eulerAngles.y + 90.0f, q.eulerAngles.x );
				m_InstanceObject[i].transform.rotation = q;
				break;
			}

			
			Vector3		obj		= Camera.main.WorldToViewportPoint( m_InstanceObject[i].transform.position );
			
			// Removal is checked in this order: timeout, then dropping below y 0, then leaving the
			// viewport y range -0.05 to 1.05.
			m_InstanceTime[i] -= delta;
			if( 0.0f > m_InstanceTime[i] )
			{
				if( null != m_InstanceObject[i].particleSystem )
				{
					m_InstanceObject[i].particleSystem.Clear();
				}

				Destroy( m_InstanceObject[i] );
			}
			else if( 0.0f > m_InstanceObject[i].transform.position.y )
			{
				// Only a fire ball that falls below ground spawns an explosion at its position,
				// and the explosion object must carry BattleParticle.
				if( AttachLongRange.LONGRANGE_TYPE.FIRE_BALL == m_InstanceType[i] )
				{
					GameObject origin;	

					if( null == m_AttachLongRnage.m_Explosion.GetComponent<AttachEffect>() )
					{
						origin = m_AttachLongRnage.m_Explosion;
					}
					else
					{
						origin	= m_AttachLongRnage.m_Explosion.GetComponent<AttachEffect>().GetInstanceObject;
					}

					GameObject ins			= (GameObject)Instantiate( origin, m_InstanceObject[i].transform.position, Quaternion.identity );
					ins.SetActive( true );
					if( null != ins.particleSystem )
					{
						ins.particleSystem.renderer.enabled	= true;
					}
					
					ins.GetComponent<BattleParticle>().Play( m_InstanceObject[i].transform.position);
					
					if( null != m_UnitMain.Unit )
					{
						ins.SendMessage( "SetDamageInfo", m_UnitMain );
						ins.SendMessage( "SetType", m_UnitMain.Unit.NowStatus.Type );
					}
				}

				if( null != m_InstanceObject[i].particleSystem )
				{
					m_InstanceObject[i].particleSystem.Clear();
				}

				Destroy( m_InstanceObject[i] );
			}
			else if( -0.05f > obj.y || 1.05f < obj.y )
			{
				// 火球の場合はここに入らない
				if( AttachLongRange.LONGRANGE_TYPE.FIRE_BALL == m_InstanceType[i] )
				{
					// Fire balls stay alive off screen and end only by timeout or by falling below
					// y 0.
					continue;
				}
				if( null != m_InstanceObject[i].particleSystem )
				{
					m_InstanceObject[i].particleSystem.Clear();
				}

				Destroy( m_InstanceObject[i] );
			}
		}
	}
}
