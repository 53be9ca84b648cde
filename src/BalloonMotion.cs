/*
 * Shows a unit's status icons one at a time, cycling through every icon it currently holds. Four
 * Set/Delect pairs turn an integer status code into an ICON_LIST kind and refuse duplicates. A Set
 * method then clones the matching Inspector prefab under the StatusIcon child found by SetData and
 * appends it to m_IconObj. Update then switches the single active icon every second, using m_Count
 * as the index of the one shown. MotionPlay(1) starts when an icon is added and MotionPlay(2) when
 * a Delect method empties the list. SetData must run first so new icons get m_Parent as their
 * parent.
 */
using UnityEngine;
using System.Collections.Generic;

//吹き出し演出
public class BalloonMotion : Motion
{
	/// <summary>
	/// Pairs a cloned icon object with its kind; the Set methods compare the kind so m_IconObj
	/// holds at most one entry per kind.
	/// </summary>
	class IconList
	{
		private GameObject	m_IconObj = null;
		private ICON_LIST	m_IconNo;
		
		public IconList(GameObject obj, ICON_LIST no)
		{
			m_IconObj = obj;
			m_IconNo  = no;
		}

		public GameObject IconObj
		{
			set
			{
				m_IconObj = value;
			}
			get
			{
				return m_IconObj;
			}
		}

		public ICON_LIST IconNo
		{
			set
			{
				m_IconNo = value;
			}
			get
			{
				return m_IconNo;
			}
		}
	}

	/// <summary>
	/// Good, bad and status codes all map into this one enum, so a buff and a debuff never share a
	/// value and one duplicate check covers every category.
	/// </summary>
	private enum ICON_LIST
	{
		REGEN = 0,
		RIES,
		GAIN,
		BERSERK,
		HOLY,
		HAPPINESS,
		REVENGE,
		AEGIS,
		COVER,
		POISON,
		STUN,
		PARALYSIS,
		SLEEP,
		STOP,
		FREEZ,
		CARNIVAL,
		FLOAT,
		HATE,
		DELAY,
		ATK_UP,
		DEF_UP,
		MOVE_UP,
		ACTION_UP,
		ATK_DOWN,
		DEF_DOWN,
		MOVE_DOWN,
		ACTION_DOWN,
		
		MAX
	}
	
	// Inspector
	[SerializeField]
	private GameObject m_Poison;			// 毒
	[SerializeField]
	private GameObject m_Stun;				// 停止
	[SerializeField]
	private GameObject m_Paralysis;			// 麻痺
	[SerializeField]
	private GameObject m_Sleep;				// 睡眠
	[SerializeField]
	private GameObject m_Stop;				// 拘束
	[SerializeField]
	private GameObject m_Freez;				// 氷結
	[SerializeField]
	private GameObject m_Carnival;			// 狂化
	[SerializeField]
	private GameObject m_Float;				// 浮遊
	[SerializeField]
	private GameObject m_Hate;				// 挑発
	[SerializeField]
	private GameObject m_Delay;				// 遅延

	[SerializeField]
	private GameObject m_Regen;				// 回復
	[SerializeField]
	private GameObject m_Ries;				// 消除
	[SerializeField]
	private GameObject m_Gain;				// 吸収
	[SerializeField]
	private GameObject m_Berserk;			// 狂戦士
	[SerializeField]
	private GameObject m_Holy;				// 守護
	[SerializeField]
	private GameObject m_Happiness;			// 幸運
	[SerializeField]
	private GameObject m_Revenge;			// 報復
	[SerializeField]
	private GameObject m_Aegis;				// 不撓
	[SerializeField]
	private GameObject m_Cover;				// 自動カバー

	[SerializeField]
	private GameObject m_AtkUp;				// 攻撃力上昇
	[SerializeField]
	private GameObject m_AtkDown;			// 攻撃力低下
	[SerializeField]
	private GameObject m_DefUp;				// 物理防御上昇
	[SerializeField]
	private GameObject m_DefDown;			// 物理防御低下
	[SerializeField]
	private GameObject m_MoveUp;			// 移動可能数上昇
	[SerializeField]
	private GameObject m_MoveDown;			// 移動可能数低下
	[SerializeField]
	private GameObject m_ActionUp;			// 行動回数上昇
	[SerializeField]
	private GameObject m_ActionDown;		// 行動回数低下

	/// <summary>
	/// Seconds left before Update switches to the next icon; zero means no rotation is running and
	/// Update does nothing.
	/// </summary>
	private float m_Time;					// 表示時間
	/// <summary>
	/// Index into m_IconObj of the icon now shown; Update increments it and wraps it to 0 at the
	/// list's count.
	/// </summary>
	private int m_Count;					// カウント数
	private Transform m_Parent;				// 親

	/// <summary>
	/// The only icon kept active; it is hidden before another is shown, so at most one icon is
	/// visible at a time.
	/// </summary>
	private GameObject			m_NowActiveObj;	// 現在アクティブな物
	
	/// <summary>
	/// Icons in the order they were added, which is also the order Update cycles through them.
	/// </summary>
	private List<IconList> m_IconObj = new List<IconList>();
	
	// Use this for initialization
	public void SetData( GameObject obj )
	{
		// マスターセット
		m_Parent = obj.transform.FindChild("MainData/StatusIcon");
	}


	// 全削除
	public void DeleteIconAll()
	{
		// Drops the entries and hides the icon shown now; the icon objects stay parented under m_Parent.
		if( null != m_NowActiveObj )
		{
			m_NowActiveObj.SetActive( false );
		}
		m_IconObj.RemoveRange( 0, m_IconObj.Count );
		// A zero timer halts the rotation in Update; unlike emptying the list through a Delect
		// method, no MotionPlay(2) is started here.
		m_Time = 0.0f;
		m_Count = 0;
		m_NowActiveObj = null;
	}
	//バフアイコン再生
	public void SetGoodIcon( int no )
	{
		GameObject temp = null;
		// REGEN is also the fallback, so an unlisted code leaves nowIcon at REGEN; the duplicate
		// check may then return, and otherwise the second switch leaves temp null and the null
		// check returns.
		ICON_LIST nowIcon = ICON_LIST.REGEN;
		
		// Codes 1 to 9 map in order onto REGEN through COVER.
		switch( no )
		{
			case 1:
				nowIcon = ICON_LIST.REGEN;
				break;

			case 2:
				nowIcon = ICON_LIST.RIES;
				break;

			case 3:
				nowIcon = ICON_LIST.GAIN;
				break;

			case 4:
				nowIcon = ICON_LIST.BERSERK;
				break;

			case 5:
				nowIcon = ICON_LIST.HOLY;
				break;

			case 6:
				nowIcon = ICON_LIST.HAPPINESS;
				break;

			case 7:
				nowIcon = ICON_LIST.REVENGE;
				break;

			case 8:
				nowIcon = ICON_LIST.AEGIS;
				break;

			case 9:
				nowIcon = ICON_LIST.COVER;
				break;

		}

		// リストにあるのか調べる
		foreach( IconList data in m_IconObj )
		{
			// This kind is already listed, so nothing is created and the running rotation is
			// untouched.
			if( nowIcon == data.IconNo )
			{
				return;
			}
		}

		// Uses the same codes as the first switch, here to pick the prefab to clone.
		switch( no )
		{
			case 1:
				temp = Instantiate(m_Regen) as GameObject;
				break;

			case 2:
				temp = Instantiate(m_Ries) as GameObject;
				break;

			case 3:
				temp = Instantiate(m_Gain) as GameObject;
				break;

			case 4:
				temp = Instantiate(m_Berserk) as GameObject;
				break;

			case 5:
				temp = Instantiate(m_Holy) as GameObject;
				break;

			case 6:
				temp = Instantiate(m_Happiness) as GameObject;
				break;

			case 7:
				temp = Instantiate(m_Revenge) as GameObject;
				break;

			case 8:
				temp = Instantiate(m_Aegis) as GameObject;
				break;

			case 9:
				temp = Instantiate(m_Cover) as GameObject;
				break;
		}

		if( null == temp )
			return;

		// 親を決める
		temp.transform.parent = m_Parent;
		// Every icon sits at the same local offset under m_Parent, so they overlap and only the
		// active one is seen.
		temp.transform.localPosition = new Vector3( 0.033f, 0, -0.1f );
		temp.SetActive(true);
		
		if( null != m_NowActiveObj )
		{
			m_NowActiveObj.SetActive( false );
		}
		
		// 登録、再生
		m_Count = m_IconObj.Count;
		m_NowActiveObj = temp;
		// The new icon is shown for one second before Update advances.
		m_Time = 1.0f;
		MotionPlay( 1 );
		
		// m_Count was taken before this Add, so it equals the new entry's index. With icons at 0
		// and 1, the third gets index 2 and m_Count 2. When its second runs out, Update steps to
		// 3, wraps to 0 and shows the first icon again.
		m_IconObj.Add( new IconList( temp, nowIcon ) );
	}

	//バフアイコン削除
	public void DelectGoodIcon( int no )
	{
		// Unknown codes remove nothing.
		ICON_LIST nowIcon = ICON_LIST.REGEN;

		// Same code-to-kind mapping as SetGoodIcon.
		switch( no )
		{
			case 1:
				nowIcon = ICON_LIST.REGEN;
				break;

			case 2:
				nowIcon = ICON_LIST.RIES;
				break;

			case 3:
				nowIcon = ICON_LIST.GAIN;
				break;

			case 4:
				nowIcon = ICON_LIST.BERSERK;
				break;

			case 5:
				nowIcon = ICON_LIST.HOLY;
				break;

			case 6:
				nowIcon = ICON_LIST.HAPPINESS;
				break;

			case 7:
				nowIcon = ICON_LIST.REVENGE;
				break;

			case 8:
				nowIcon = ICON_LIST.AEGIS;
				break;

			case 9:
				nowIcon = ICON_LIST.COVER;
				break;

			default:
				return;
		}

		// リストにあるのか調べて、削除
		foreach( IconList data in m_IconObj )
		{
			if( nowIcon == data.IconNo )
			{
				// The break right after Remove means the foreach is never resumed on the changed
				// list. If other icons remain, the display and timer are left as they are. Update
				// moves on at the next switch and wraps m_Count if it now reaches the shorter
				// count.
				m_IconObj.Remove( data );

				// ゼロならアニメーションピくらせる
				if( 0 == m_IconObj.Count )
				{
					if( null != m_NowActiveObj )
					{
						m_NowActiveObj.SetActive( false );
					}
					
					// Stopping the timer keeps Update from indexing the now-empty list.
					m_Time = 0.0f;
					MotionPlay( 2 );
				}
				break;
			}
		}
	}

	//デバフアイコン再生
	public void SetBadIcon( int no )
	{
		// 自動カバー中は注意アイコンを表示しません
		if( no == 9 ) {	return;	}
		
		GameObject temp = null;
		ICON_LIST nowIcon = ICON_LIST.REGEN;
		
		// Bad codes 1 to 8 map onto POISON through FLOAT, and 10 and 11 onto HATE and DELAY. Code
		// 9 is turned away above, and other codes fall back on REGEN as in SetGoodIcon.
		switch( no )
		{
		case 1:
			nowIcon = ICON_LIST.POISON;
			break;
			
		case 2:
			nowIcon = ICON_LIST.STUN;
			break;
			
		case 3:
			nowIcon = ICON_LIST.PARALYSIS;
			break;
			
		case 4:
			nowIcon = ICON_LIST.SLEEP;
			break;
			
		case 5:
			nowIcon = ICON_LIST.STOP;
			break;
			
		case 6:
			nowIcon = ICON_LIST.FREEZ;
			break;
			
		case 7:
			nowIcon = ICON_LIST.CARNIVAL;
			break;
			
		case 8:
			nowIcon = ICON_LIST.FLOAT;
			break;
			
		case 10:
			nowIcon = ICON_LIST.HATE;
			break;
			
		case 11:
			nowIcon = ICON_LIST.DELAY;
			break;
			
		}
		
		// リストにあるのか調べる
		foreach( IconList data in m_IconObj )
		{
			if( nowIcon == data.IconNo )
			{
				return;
			}
		}
		
		switch( no )
		{
		case 1:
			temp = Instantiate(m_Poison) as GameObject;
			break;
			
		case 2:
			temp = Instantiate(m_Stun) as GameObject;
			break;
			
		case 3:
			temp = Instantiate(m_Paralysis) as GameObject;
			break;
			
		case 4:
			temp = Instantiate(m_Sleep) as GameObject;
			break;
			
		case 5:
			temp = Instantiate(m_Stop) as GameObject;
			break;
			
		case 6:
			temp = Instantiate(m_Freez) as GameObject;
			break;
			
		case 7:
			temp = Instantiate(m_Carnival) as GameObject;
			break;
			
		case 8:
			temp = Instantiate(m_Float) as GameObject;
			break;
			
		case 10:
			temp = Instantiate(m_Hate) as GameObject;
			break;
			
		case 11:
			temp = Instantiate(m_Delay) as GameObject;
			break;
		}

		// Codes with no prefab case end here without touching the list.
		if( null == temp )
			return;
		
		// 親を決める
		temp.transform.parent = m_Parent;
		temp.transform.localPosition = new Vector3( 0.033f, 0, -0.1f );
		temp.SetActive(true);
		
		if( null != m_NowActiveObj )
		{
			m_NowActiveObj.SetActive( false );
		}
		
		// 登録、再生
		m_Count = m_IconObj.Count;
		m_NowActiveObj = temp;
		m_Time = 1.0f;
		MotionPlay( 1 );
		
		m_IconObj.Add( new IconList( temp, nowIcon ) );
	}
	
	//デバフアイコン削除
	public void DelectBadIcon( int no )
	{
		ICON_LIST nowIcon = ICON_LIST.REGEN;
		
		// Same mapping as SetBadIcon; code 9 and any other unlisted code reach default and remove
		// nothing.
		switch( no )
		{
		case 1:
			nowIcon = ICON_LIST.POISON;
			break;
			
		case 2:
			nowIcon = ICON_LIST.STUN;
			break;
			
		case 3:
			nowIcon = ICON_LIST.PARALYSIS;
			break;
			
		case 4:
			nowIcon = ICON_LIST.SLEEP;
			break;
			
		case 5:
			nowIcon = ICON_LIST.STOP;
			break;
			
		case 6:
			nowIcon = ICON_LIST.FREEZ;
			break;
			
		case 7:
			nowIcon = ICON_LIST.CARNIVAL;
			break;
			
		case 8:
			nowIcon = ICON_LIST.FLOAT;
			break;
			
		case 10:
			nowIcon = ICON_LIST.HATE;
			break;
			
		case 11:
			nowIcon = ICON_LIST.DELAY;
			break;

		default:
			// エフェクト無し
			return;
		}
		
		// リストにあるのか調べて、削除
		foreach( IconList data in m_IconObj )
		{
			if( nowIcon == data.IconNo )
			{
				m_IconObj.Remove( data );
				
				// ゼロならアニメーションピくらせる
				if( 0 == m_IconObj.Count )
				{
					if( null != m_NowActiveObj )
					{
						m_NowActiveObj.SetActive( false );
					}
					
					m_Time = 0.0f;
					MotionPlay( 2 );
				}
				break;
			}
		}
	}

	//ステータスアップアイコン再生
	public void SetStatusUpIcon( int no )
	{
		GameObject temp = null;
		ICON_LIST nowIcon = ICON_LIST.REGEN;
		
		// Codes 28, 2, 5 and 6 select the attack, defence, move and action kinds; any other code
		// returns before anything is created.
		switch( no )
		{
			case 28:
				nowIcon = ICON_LIST.ATK_UP;
				break;
				
			case 2:
				nowIcon = ICON_LIST.DEF_UP;
				break;
				
			case 5:
				nowIcon = ICON_LIST.MOVE_UP;
				break;
				
			case 6:
				nowIcon = ICON_LIST.ACTION_UP;
				break;

			default:
				// エフェクト無し
				return;
		}
		
		//リストにあるのか調べる
		foreach( IconList data in m_IconObj )
		{
			if( nowIcon == data.IconNo )
			{
				return;
			}
		}
		
		// Only codes accepted by the first switch reach this point, so one of these cases assigns
		// temp.
		switch( no )
		{
			case 28:
				temp = Instantiate(m_AtkUp) as GameObject;
				break;
				
			case 2:
				temp = Instantiate(m_DefUp) as GameObject;
				break;
				
			case 5:
				temp = Instantiate(m_MoveUp) as GameObject;
				break;
				
			case 6:
				temp = Instantiate(m_ActionUp) as GameObject;
				break;
		}
		
		// 親を決める
		temp.transform.parent = m_Parent;
		temp.transform.localPosition = new Vector3( 0.033f, 0, -0.1f );
		temp.SetActive(true);
		
		if( null != m_NowActiveObj )
		{
			m_NowActiveObj.SetActive( false );
		}
		
		// 登録、再生
		m_Count = m_IconObj.Count;
		m_NowActiveObj = temp;
		m_Time = 1.0f;
		MotionPlay( 1 );
		
		m_IconObj.Add( new IconList( temp, nowIcon ) );
	}
	
	//ステータスアップアイコン削除
	public void DelectStatusUpIcon( int no )
	{
		ICON_LIST nowIcon = ICON_LIST.REGEN;
		
		switch( no )
		{
			case 28:
				nowIcon = ICON_LIST.ATK_UP;
				break;
				
			case 2:
				nowIcon = ICON_LIST.DEF_UP;
				break;
				
			case 5:
				nowIcon = ICON_LIST.MOVE_UP;
				break;
				
			case 6:
				nowIcon = ICON_LIST.ACTION_UP;
				break;

			default:
				// エフェクト無し
				return;
		}
		
		// リストにあるのか調べて、削除
		foreach( IconList data in m_IconObj )
		{
			if( nowIcon == data.IconNo )
			{
				m_IconObj.Remove( data );
				
				// ゼロならアニメーションピくらせる
				if( 0 == m_IconObj.Count )
				{
					if( null != m_NowActiveObj )
					{
						m_NowActiveObj.SetActive( false );
					}
					
					m_Time = 0.0f;
					MotionPlay( 2 );
				}
				break;
			}
		}
	}
	
	//ステータスダウンアイコン再生
	public void SetStatusDownIcon( int no )
	{
		GameObject temp = null;
		ICON_LIST nowIcon = ICON_LIST.REGEN;
		
		// Same codes as SetStatusUpIcon but with the DOWN kinds, so a rise and a fall of the same
		// stat are separate entries and can both be listed.
		switch( no )
		{
			case 28:
				nowIcon = ICON_LIST.ATK_DOWN;
				break;
				
			case 2:
				nowIcon = ICON_LIST.DEF_DOWN;
				break;
				
			case 5:
				nowIcon = ICON_LIST.MOVE_DOWN;
				break;
				
			case 6:
				nowIcon = ICON_LIST.ACTION_DOWN;
				break;

			default:
				// エフェクト無し
				return;
		}
		
		//リストにあるのか調べる
		foreach( IconList data in m_IconObj )
		{
			if( nowIcon == data.IconNo )
			{
				return;
			}
		}
		
		switch( no )
		{
			case 28:
				temp = Instantiate(m_AtkDown) as GameObject;
				break;
				
			case 2:
				temp = Instantiate(m_DefDown) as GameObject;
				break;
				
			case 5:
				temp = Instantiate(m_MoveDown) as GameObject;
				break;
				
			case 6:
				temp = Instantiate(m_ActionDown) as GameObject;
				break;
		}
		
		// 親を決める
		temp.transform.parent = m_Parent;
		temp.transform.localPosition = new Vector3( 0.033f, 0, -0.1f );
		temp.SetActive(true);
		
		if( null != m_NowActiveObj )
		{
			m_NowActiveObj.SetActive( false );
		}
		
		// 登録、再生
		m_Count = m_IconObj.Count;
		m_NowActiveObj = temp;
		m_Time = 1.0f;
		MotionPlay( 1 );
		
		m_IconObj.Add( new IconList( temp, nowIcon ) );
	}
	
	//ステータスダウンアイコン削除
	public void DelectStatusDownIcon( int no )
	{
		ICON_LIST nowIcon = ICON_LIST.REGEN;
		
		switch( no )
		{
			case 28:
				nowIcon = ICON_LIST.ATK_DOWN;
				break;
				
			case 2:
				nowIcon = ICON_LIST.DEF_DOWN;
				break;
				
			case 5:
				nowIcon = ICON_LIST.MOVE_DOWN;
				break;
				
			case 6:
				nowIcon = ICON_LIST.ACTION_DOWN;
				break;

			default:
				// エフェクト無し
				return;
		}
		
		// リストにあるのか調べて、削除
		foreach( IconList data in m_IconObj )
		{
			if( nowIcon == data.IconNo )
			{
				m_IconObj.Remove( data );
				
				// ゼロならアニメーションピくらせる
				if( 0 == m_IconObj.Count )
				{
					if( null != m_NowActiveObj )
					{
						m_NowActiveObj.SetActive( false );
					}
					m_Time = 0.0f;
					MotionPlay( 2 );
				}
				break;
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Runs only while a rotation is active; m_Time is zero after a Delect method empties the
		// list or after DeleteIconAll.
		if( 0.0f < m_Time )
		{
			m_Time -= Time.deltaTime;
			
			// 時間超えたらカウントアップして、何もなかったら終了。続いてるならアクティブ切り替え
			if( 0.0f > m_Time )
			{
				// Example: with three icons and m_Count 2, the count becomes 3, which is not below
				// 3, so it wraps to 0.
				++m_Count;
				if( m_IconObj.Count <= m_Count )
				{
					m_Count = 0;
				}
				
				//　　終了処理。念のために
				if( 0 == m_IconObj.Count )
				{
					if( null != m_NowActiveObj )
					{
						m_NowActiveObj.SetActive( false );
					}
					m_Time = 0.0f;
					MotionPlay( 2 );
				}
				else
				{
					if( null != m_NowActiveObj )
					{
						m_NowActiveObj.SetActive( false );
					}
					
					// 今回のやつをアクティブ(カウントが+1されてとんでるので下記でＯＫ)
					m_IconObj[m_Count].IconObj.SetActive( true );
					// Each following icon gets a fresh one-second slot, so with n icons one full
					// cycle takes about n seconds.
					m_Time = 1.0f;
					m_NowActiveObj = m_IconObj[m_Count].IconObj;
				}
			}
		}
	}
}
