/*
 * Arranges three character images on a circle and rotates them by horizontal swipes, then opens
 * the profile panel when the front image is touched. Update runs m_currentState and, while
 * unlocked, checks the front image for a touch. A rotation locks input, moves the three images
 * between fixed slots for MOVE_DURATION seconds, then updates the front image. Choosing a
 * character in the profile calls onSubmit and destroys this object; going back unlocks and shows
 * the images again.
 */
using System;
using UnityEngine;


public class SelectPrincessMain : MonoBehaviour
{
	#region constant vars

	/// <summary>
	/// Seconds per rotation; a slot travelling 180° moves at twice the rate, so all three finish
	/// together.
	/// </summary>
	private const float MOVE_DURATION = 0.7f;

	#endregion

	#region serialized vars

	[SerializeField]
	private PrincessImage[] m_princesses = new PrincessImage[3];

	[SerializeField]
	private float m_radius = 0.8f;

	[SerializeField]
	private float m_initialAngle = -90.0f;

	[SerializeField]
	private GameObject[] m_relatedObjects;

	[SerializeField]
	private GameObject m_frontPanel;

	[SerializeField]
	private UIPanel m_profilePanel;

	#endregion

	#region private vars

	private Action<string> m_onSubmit;

	private string m_openedPrincess;

	private string m_selectedPrincess;

	private Action m_currentState;

	private bool m_locked;
	/// <summary>
	/// Index in m_princesses of the image in the front slot; kept in 0 to 2 by wrapping after each
	/// rotation.
	/// </summary>
	private int pos;
	private PrincessImage m_frontPrincess;	//一番前の子
	private PrincessImage m_nextPrincess;   //スワイプしたとき、次にくる子
	//スワイプ前の角度
	private float m_angle1;
	private float m_angle2;
	private float m_angle3;
	//スワイプ後の角度
	private float m_destAngle1;
	private float m_destAngle2;
	private float m_destAngle3;
	//現在の角度 (スワイプ中の角度とも言う)
	private float m_moveAngle1;
	private float m_moveAngle2;
	private float m_moveAngle3;

	private PrincessImage m_image1;
	private PrincessImage m_image2;
	private PrincessImage m_image3;

	#endregion

	#region public accessor

	public Action<string> onSubmit
	{
		set
		{
			this.m_onSubmit = value;
		}
	}

	#endregion

	#region private methods

	void Awake()
	{
		foreach (var pr in m_princesses)
		{            
		}
	}

	void Start()
	{
		m_frontPrincess = m_princesses[pos];
		this.m_currentState = this.State_Init;
	}

	void Update()
	{
		if (m_currentState != null)
		{
			m_currentState();
		}

		if (m_locked)
		{
			return;
		}

		// Touches are checked only on the front image and only while unlocked.
		if (m_frontPrincess.IsTouch())
		{
			this.OnPrincessTouch(m_frontPrincess.PrincessCode);
		}
	}

	void OnDestroy()
	{
		foreach (var obj in this.m_relatedObjects)
		{
			Destroy(obj);
		}
	}

	void OnEnable()
	{
		// Each handler added here is removed in OnDisable, so swipes on a disabled selector have
		// no effect.
		Gesture.onSwipeStartE += OnSwipeStart;
		Gesture.onSwipingE += OnSwiping;
		Gesture.onSwipeEndE += OnSwipeEnd;
	}

	void OnDisable()
	{
		Gesture.onSwipeStartE -= OnSwipeStart;
		Gesture.onSwipingE -= OnSwiping;
		Gesture.onSwipeEndE -= OnSwipeEnd;
	}

	private void OnSwipeStart(SwipeInfo info)
	{

	}

	private void OnSwiping(SwipeInfo info)
	{

	}

	private void OnSwipeEnd(SwipeInfo info)
	{
		if (m_locked)
		{
			return;
		}
		float movethreshold = 20f;  //スワイプとみなす移動量
		Debug.Log("*** Swipe End : info" + info);
		Debug.Log("*** info.direction : "+info.direction);
		
		// Horizontal movement of at least 20 rotates: positive x rotates right, negative left,
		// anything smaller is ignored.
		if (info.direction.x >= movethreshold)
		{
			this.RotateRight();
			return;
		}

		if (info.direction.x <= -1f * movethreshold)
		{
			this.RotateLeft();
			return;
		}
	}

	private void OnPrincessTouch(string princessCode)
	{
		if (m_locked)
		{
			return;
		}
		Debug.Log("*** Princess Touch : " + princessCode);		
		this.m_openedPrincess = princessCode;
		this.m_currentState = this.State_OpenPrincessProfile;
	}

	#endregion

	#region State Machine

	public void RotateLeft()
	{
		this.m_currentState = this.State_RotateLeftStart;
	}

	public void RotateRight()
	{
		this.m_currentState = this.State_RotateRightStart;
	}

	private void State_Init()
	{
		// Fixed slots: with the defaults −90°, −180° and −360°, radius 0.8 gives (0, 0, −0.8) for
		// the front, (−0.8, 0, 0) and (0.8, 0, 0).
		this.m_angle1 = this.m_initialAngle;
		this.m_angle2 = this.m_initialAngle - 90.0f;
		this.m_angle3 = this.m_initialAngle - 90.0f - 180.0f;

		this.m_princesses[0].transform.localPosition = this.GetPosition(this.m_angle1, this.m_radius);
		this.m_princesses[1].transform.localPosition = this.GetPosition(this.m_angle2, this.m_radius);
		this.m_princesses[2].transform.localPosition = this.GetPosition(this.m_angle3, this.m_radius);

		this.m_currentState = null;
	}

	private void State_OpenPrincessProfile()
	{
		m_frontPrincess.PlaySE();
		//携帯のボタンを消す
		foreach (var pr in this.m_princesses)
		{
			pr.gameObject.SetActive(false);
		}

		//プリンセスプロファイルを有効化
		this.m_profilePanel.gameObject.SetActive(true);
		//何らかの命令が出たら処理
		var ctrl = this.m_profilePanel.GetComponent<PrincessProfileController>();
		// Choosing a character passes its code to onSubmit and then destroys the whole selector.
		ctrl.OnDecisionFunc = (priCode) =>	//決定ボタンが押されたとき
		{
			if (m_onSubmit != null)
			{
				this.m_onSubmit(priCode);
			}
			UnityEngine.Object.Destroy(this.gameObject);
		};

		ctrl.OnCloseFunc = () =>			//戻るボタンが押されたとき
		{
			this.m_locked = false;
			//携帯のボタンを復活
			foreach (var pr in this.m_princesses)
			{
				pr.gameObject.SetActive(true);
			}
		};

		ctrl.PrincessCode = this.m_openedPrincess;
		// The lock stays set until the profile's back button runs OnCloseFunc.
		this.m_locked = true;
		this.m_currentState = null;
	}
	private void State_RotateLeftStart()
	{
		m_locked = true;
		m_moveAngle1 = m_angle1;
		m_moveAngle2 = m_angle2;
		m_moveAngle3 = m_angle3;
		m_destAngle1 = m_angle1 - 90f;	//１が回る角度
		m_destAngle2 = m_angle2 - 180f;	//２が回る角度
		m_destAngle3 = m_angle3 - 90f;	//３が回る角度

		// Slot 1 holds m_princesses[pos], slot 2 the next index and slot 3 the one after. Turning
		// left moves slot 1 to slot 2, slot 2 to slot 3 (−360°) and slot 3 to −450°, which is the
		// front slot. The slot angles never change; only pos does.
		m_image1 = m_princesses[pos % 3];
		m_image2 = m_princesses[(pos + 1) % 3];
		m_image3 = m_princesses[(pos + 2) % 3];
		m_nextPrincess = m_princesses[(pos + 2) % 3]; //スワイプ後、前面に映る子を書き換え
		// Stepping back wraps 0 to 2, so pos again names the new front image, which was (pos + 2)
		// % 3.
		pos--;
		if (pos < 0)
		{
			pos = 2;
		}
		
		m_currentState = this.State_RotateLeft;
	}

	private void State_RotateLeft()
	{
		//徐々にずらしていく
		m_moveAngle1 += -90f * Time.deltaTime / MOVE_DURATION;	//1が90度回る
		m_moveAngle2 += -180f * Time.deltaTime / MOVE_DURATION;	//2が180度回る
		m_moveAngle3 += -90f * Time.deltaTime / MOVE_DURATION;	//3が90度回る

		//回りきったかどうか判定
		bool isEnd = false;
		// Ends when any image reaches its destination, clamping it there so an overshoot from a
		// large frame time doesn't carry past the slot.
		if (m_moveAngle1 <= m_destAngle1)
		{
			isEnd = true;
			m_moveAngle1 = m_destAngle1;
		}
		if (m_moveAngle2 <= m_destAngle2)
		{
			isEnd = true;
			m_moveAngle2 = m_destAngle2;
		}
		if (m_moveAngle3 <= m_destAngle3)
		{
			isEnd = true;
			m_moveAngle3 = m_destAngle3;
		}

		m_image1.transform.localPosition = this.GetPosition(m_moveAngle1, this.m_radius);
		m_image2.transform.localPosition = this.GetPosition(m_moveAngle2, this.m_radius);
		m_image3.transform.localPosition = this.GetPosition(m_moveAngle3, this.m_radius);

		if (isEnd)
		{
			m_currentState = null;
			m_locked = false;
			m_frontPrincess = m_nextPrincess;   //前面に映る子を書き換え
		}
	}

	private void State_RotateRightStart()
	{
		m_locked = true;
		m_moveAngle1 = m_angle1;
		m_moveAngle2 = m_angle2;
		m_moveAngle3 = m_angle3;
		m_destAngle1 = m_angle1 + 90f;	//１が回る角度
		m_destAngle2 = m_angle2 + 90f;	//２が回る角度
		m_destAngle3 = m_angle3 + 180f;	//３が回る角度

		m_image1 = m_princesses[pos % 3];
		m_image2 = m_princesses[(pos + 1) % 3];
		m_image3 = m_princesses[(pos + 2) % 3];
		// Turning right sends slot 2 (−180°) to the front at −90°, so the next front is (pos + 1)
		// % 3 and pos steps forward.
		m_nextPrincess = m_princesses[(pos + 1) % 3]; //スワイプ後、前面に映る子を書き換え
		pos++;
		if (pos > 2)
		{
			pos = 0;
		}
		
		m_currentState = this.State_RotateRight;
	}

	private void State_RotateRight()
	{
		//徐々にずらしていく
		m_moveAngle1 += 90f * Time.deltaTime / MOVE_DURATION;	//1が90度回る
		m_moveAngle2 += 90f * Time.deltaTime / MOVE_DURATION;	//2が90度回る
		m_moveAngle3 += 180f * Time.deltaTime / MOVE_DURATION;	//3が180度回る

		//回りきったかどうか判定
		bool isEnd = false;
		if (m_moveAngle1 >= m_destAngle1)
		{
			isEnd = true;
			m_moveAngle1 = m_destAngle1;
		}
		if (m_moveAngle2 >= m_destAngle2)
		{
			isEnd = true;
			m_moveAngle2 = m_destAngle2;
		}
		if (m_moveAngle3 >= m_destAngle3)
		{
			isEnd = true;
			m_moveAngle3 = m_destAngle3;
		}

		m_image1.transform.localPosition = this.GetPosition(m_moveAngle1, this.m_radius);
		m_image2.transform.localPosition = this.GetPosition(m_moveAngle2, this.m_radius);
		m_image3.transform.localPosition = this.GetPosition(m_moveAngle3, this.m_radius);

		if (isEnd)
		{
			m_currentState = null;
			m_locked = false;
			m_frontPrincess = m_nextPrincess;   //前面に映る子を書き換え
		}
	}

	private Vector3 GetPosition(float angle, float radius)
	{
		// Places the angle on the XZ plane at height 0: 0° lies on +X and −90° on −Z.
		var x = Mathf.Cos(angle * Mathf.Deg2Rad) * radius;
		var z = Mathf.Sin(angle * Mathf.Deg2Rad) * radius;

		return new Vector3(x, 0.0f, z);
	}
	#endregion
}
