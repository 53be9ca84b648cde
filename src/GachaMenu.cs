/*
 * Runs the gacha selection screen. Start loads the available gacha masters, sorts them by Order,
 * and builds a banner per gacha plus a matching page-indicator point. It also shows one tab per
 * gacha type present and gives every banner a select frame. The tab handlers index m_BannerObj and
 * m_InsPointObj by a position in m_MstGacha, so the three arrays are treated as parallel. Update
 * runs m_state one step at a time. StateInitialize opens the pro scout tab once, and is re-armed
 * after returning from the crystal shop.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GachaMenu : BelradorUIMain
{
	public static readonly string SceneName = "Gachamenu";

	[SerializeField]
	private UIGrid m_BannerGrid;

	[SerializeField]
	private UIGrid m_PointGrid;

	[SerializeField]
	private GameObject m_PointObj;

	[SerializeField]
	private GameObject m_NowPointObj;

	[SerializeField]
	private UICenterOnChild m_Center;

	[SerializeField]
	private GameObject m_SelectFrame;


	[SerializeField]
	private GameObject m_Proscout;

	[SerializeField]
	private GameObject m_ProscoutPress;

	[SerializeField]
	private GameObject m_Weapon;

	[SerializeField]
	private GameObject m_WeaponPress;

	[SerializeField]
	private GameObject m_Friend;

	[SerializeField]
	private GameObject m_FriendPress;

	[SerializeField]
	private GameObject m_Event;

	[SerializeField]
	private GameObject m_EventOff;

	[SerializeField]
	private GameObject m_EventPress;

	[SerializeField]
	private GameObject m_Special;

	[SerializeField]
	private GameObject m_SpecialOff;

	[SerializeField]
	private GameObject m_SpecialPress;

	[SerializeField]
	private GameObject m_FriendGachaNotice;

	[SerializeField]
	private UILabel m_FriendGachaNoticeLabel;

	/// <summary>
	/// Public and set to false here. Nothing in this class reads it.
	/// </summary>
	public bool m_InitSe = false;
	
	/// <summary>
	/// Sorted by ascending Order. Element i goes with m_BannerObj[i] and m_InsPointObj[i].
	/// </summary>
	private MstGacha[] m_MstGacha; 
	private GameObject[] m_BannerObj;
	/// <summary>
	/// One page-indicator point per banner, in banner order. m_NowPointObj is reparented under the
	/// current one.
	/// </summary>
	private GameObject[] m_InsPointObj;
	/// <summary>
	/// The next per-frame step run by Update. Null means idle.
	/// </summary>
	private Action m_state;

	#region Unity

	protected override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	protected override IEnumerator Start ()
	{
		// 初期化
		yield return StartCoroutine(base.Start());

		MstGacha[] tmp = MstGacha.FindAvailables();

		List<MstGacha> mst = new List<MstGacha>();
		foreach(var g in tmp)
		{
			mst.Add(g);
		}
	// The comparator sorts ascending: Orders 3, 1, 2 become 1, 2, 3. List.Sort is not stable, so
	// gachas with equal Order keep no fixed relative order.
	mst.Sort( (a, b) => a.Order - b.Order );
		
		m_MstGacha = mst.ToArray();

		m_BannerObj = Gacha.GetBanners(m_MstGacha);
		// Sized here so DispmBanner can fill one point per banner.
		m_InsPointObj = new GameObject[m_BannerObj.Length];

		DispmBanner();
		((Behaviour)m_Center).enabled = false;
		m_NowPointObj.SetActive(true);
		// The Off placeholders start visible and are hidden only when a gacha of their type
		// exists. The tab handlers later check them to decide whether the Event or Special tab may
		// be reshown.
		m_EventOff.SetActive(true);
		m_SpecialOff.SetActive(true);
		foreach(MstGacha g in m_MstGacha)
		{
			if(g.GachaType==3)		//プロスカウト
			{
				m_Proscout.SetActive(true);
			}
			else if(g.GachaType==4)	//ウエポン
			{
				m_Weapon.SetActive(true);
			}
			else if(g.GachaType==1)	//フレンド
			{
				m_Friend.SetActive(true);
				// Only the friend tab gets a notice badge, computed from this gacha's code.
				SetFriendGachaDisp(g.Code);
			}
			else if(g.GachaType==2)	//イベント
			{
				m_Event.SetActive(true);
				m_EventOff.SetActive(false);
			}
			else if(g.GachaType==5)	//スペシャル
			{
				m_Special.SetActive(true);
				m_SpecialOff.SetActive(false);
			}
		}

		// 選択フレームを用意する
		foreach(GameObject o in m_BannerObj)
		{
			// Unity names the copy after the prefab plus "(Clone)". The tab handlers find the
			// frame by the name "Selectframe(Clone)", so the prefab must be named "Selectframe".
			var obj = Instantiate(m_SelectFrame) as GameObject;
			obj.transform.parent = o.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
		}

		// Deferred to the first Update so the initial tab is selected after setup has finished.
		m_state = StateInitialize;
	}

	// Update is called once per frame
	void Update ()
	{
		if (m_state != null)
		{
			m_state();
		}
	}

	//! 初期化
	void StateInitialize()
	{
		// Opens the pro scout tab with no sound on first display.
		OnProScout(false);
		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);

		// Cleared so the initialization runs only once per arming.
		m_state = null;
	}
	#endregion

	//! マスターデータを元にバナー表示を生成
	private void DispmBanner()
	{
		int num = 0;
		foreach(GameObject obj in m_BannerObj)
		{
			// The grid is repositioned after each add, so banners are laid out in m_BannerObj
			// order.
			m_BannerGrid.AddChild(obj.transform);
			m_BannerGrid.Reposition();
			// Gives each banner this menu's GameObject to call back into.
			obj.GetComponent<Banner>().SetCallObject(this.gameObject);
			obj.transform.localScale = Vector3.one;

			// Point i is created alongside banner i, so the drag and tab handlers can use the same
			// index for both.
			m_InsPointObj[num] = Instantiate(m_PointObj) as GameObject;
			m_InsPointObj[num].SetActive(true);
			m_PointGrid.AddChild(m_InsPointObj[num].transform);
			m_PointGrid.Reposition();
			m_InsPointObj[num].transform.localScale = Vector3.one;
			num++;
		}
		// Enabled only after all children are in the grid.
		m_BannerGrid.GetComponent<UIWrapContent>().enabled = true;
	}

	//! フレンドガチャのお知らせ表示を更新
	private void SetFriendGachaDisp(string code)
	{
		// When GetGachaFreeOnceDay returns false, the badge shows "!" and the point count is not
		// computed.
		if(!DataManager.Instance.User.GetGachaFreeOnceDay(code))
		{
			m_FriendGachaNotice.SetActive(true);
			m_FriendGachaNoticeLabel.text = "!";
			return;
		}

		MstGacha g = MstGacha.FindByCode(code);
		int price = g.Price;

		// Any current campaign of type 2 replaces the master price. With several matches, the last
		// one wins.
		MstGachaCampaign[] c = MstGachaCampaign.FindByCodeWithCurrentDate(code);
		foreach(MstGachaCampaign cc in c)
		{
			if(cc.GachaCampaignType==2)
			{
				price = cc.Price;
			}
		}

		// The price must be nonzero for this integer division. The result is how many pulls the
		// friend points afford. For example, 2500 points at price 200 gives 12, and 25000 at 200
		// gives 125, which is shown as "99+". Fewer points than the price gives 0, which hides the
		// badge.
		int num = DataManager.Instance.User.FriendPoint/price;
		if(0<num)
		{
			m_FriendGachaNotice.SetActive(true);
			if(100>num)
			{
				m_FriendGachaNoticeLabel.text = num.ToString();
			}
			else
			{
				m_FriendGachaNoticeLabel.text = "99+";
			}
		}
		else
		{
			m_FriendGachaNotice.SetActive(false);
		}
	}

	#region Button_Events

	//! バナードラッグしたかどうか
	void OnDragBanner()
	{
		
		//ドラッグ終了した位置でフォーカシングしているバナーをセンタリング
		GameObject focusBanner = null;
		// Start value for the smallest distance. A banner farther than this from the centre is
		// never picked.
		float minNum = 10000000.0f;
		float num = 0.0f;
		int index = 0;
		int atendIndex = 0;

		// The scroll view's local x is its current scroll offset. It is added to each banner's x
		// below.
		float grid = m_BannerGrid.GetComponentInParent<UIScrollView>().transform.localPosition.x;
		
		foreach(GameObject o in m_BannerObj)
		{
			// Distance of the banner from the centre of the view, taking the scroll offset's sign
			// into account.
			num = o.transform.localPosition.x + grid;
			num = Mathf.Abs(num);
		
			// Strict comparison, so on a tie the earlier banner wins. For example, with a scroll x
			// of -300 and banners at 0, 300 and 600, the distances are 300, 0 and 300, so index 1
			// is chosen.
			if(minNum > num)
			{
				focusBanner = o;		//表示位置が一番中心に近いバナー
				minNum = num;
				atendIndex = index;
			}
			index++;
		}
		
		// Reached only when there are no banners, or all of them are beyond the start distance.
		if(null == focusBanner)
		   return;
		

		//一番中心に近い場所にセンタリングして、位置合わせ
		m_Center.CenterOn(focusBanner.transform);
		// Moves the current-page marker under the point that matches the centred banner.
		m_NowPointObj.transform.parent = m_InsPointObj[atendIndex].transform;
		m_NowPointObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

		SoundManager.Instance.PlaySE(SoundManager.SE_03, false);

		return ;
	}

	//! プロスカウトガチャ画面へ
	public void OnProScout(bool se)
	{
		// num follows the position in m_MstGacha, which is also the index into the banner and
		// point arrays.
		int num = 0;
		// Only the first gacha of the type is centred and switches the tabs. Later ones of the
		// same type just get their frame lit.
		bool first = false;
		foreach(MstGacha g in m_MstGacha)
		{
			if(g.GachaType==3)		//プロスカウト
			{
				// 最初の1個だけ実行する
				if(!first)
				{
					m_Center.CenterOn(m_BannerObj[num].transform);
					m_NowPointObj.transform.parent = m_InsPointObj[num].transform;
					m_NowPointObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
					
					//タブ切り替え
					m_Proscout.SetActive(false);
					// The chosen tab's normal object is hidden and its Press object shown. The
					// other tabs show their normal object.
					m_Weapon.SetActive(true);
					m_Friend.SetActive(true);
					// Event and Special are reshown only if their Off placeholder is inactive,
					// which Start arranges only when such a gacha exists.
					if(!m_EventOff.activeSelf)
					{
						m_Event.SetActive(true);
					}
					
					if(!m_SpecialOff.activeSelf)
					{
						m_Special.SetActive(true);
					}
					m_ProscoutPress.SetActive(true);
					m_WeaponPress.SetActive(false);
					m_FriendPress.SetActive(false);
					m_EventPress.SetActive(false);
					m_SpecialPress.SetActive(false);

					first = true;
				}
				
				// Every banner of the chosen type shows its select frame, and the others hide
				// theirs. If no gacha has the type, nothing is centred and all frames are hidden.
				m_BannerObj[num].transform.FindChild("Selectframe(Clone)").gameObject.SetActive(true);
			}
			else	// 違うやつ持ち出す
			{
				m_BannerObj[num].transform.FindChild("Selectframe(Clone)").gameObject.SetActive(false);
			}
			num++;
		}

		// False only for the silent selection from StateInitialize.
		if(se)
		{
			SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
		}
	}

	//! ウエポンガチャ画面へ
	public void OnWeapon()
	{
		int num = 0;
		bool first = false;
		foreach(MstGacha g in m_MstGacha)
		{
			if(g.GachaType==4)		//ウエポン
			{
				// 最初の1個だけ実行する
				if(!first)
				{
					m_Center.CenterOn(m_BannerObj[num].transform);
					m_NowPointObj.transform.parent = m_InsPointObj[num].transform;
					m_NowPointObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
					
					//タブ切り替え
					m_Proscout.SetActive(true);
					m_Weapon.SetActive(false);
					m_Friend.SetActive(true);
					if(!m_EventOff.activeSelf)
					{
						m_Event.SetActive(true);
					}
					
					if(!m_SpecialOff.activeSelf)
					{
						m_Special.SetActive(true);
					}
					m_ProscoutPress.SetActive(false);
					m_WeaponPress.SetActive(true);
					m_FriendPress.SetActive(false);
					m_EventPress.SetActive(false);
					m_SpecialPress.SetActive(false);
					first = true;
				}
				
				m_BannerObj[num].transform.FindChild("Selectframe(Clone)").gameObject.SetActive(true);
			}
			else	// 違うやつ持ち出す
			{
				m_BannerObj[num].transform.FindChild("Selectframe(Clone)").gameObject.SetActive(false);
			}
			num++;
		}

		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
	}

	//! フレンドガチャ画面へ
	public void OnFriend()
	{
		int num = 0;
		bool first = false;
		foreach(MstGacha g in m_MstGacha)
		{
			if(g.GachaType==1)		//フレンド
			{
				// 最初の1個だけ実行する
				if(!first)
				{
					m_Center.CenterOn(m_BannerObj[num].transform);
					m_NowPointObj.transform.parent = m_InsPointObj[num].transform;
					m_NowPointObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
					
					//タブ切り替え
					m_Proscout.SetActive(true);
					m_Weapon.SetActive(true);
					m_Friend.SetActive(false);
					if(!m_EventOff.activeSelf)
					{
						m_Event.SetActive(true);
					}
					
					if(!m_SpecialOff.activeSelf)
					{
						m_Special.SetActive(true);
					}
					m_ProscoutPress.SetActive(false);
					m_WeaponPress.SetActive(false);
					m_FriendPress.SetActive(true);
					m_EventPress.SetActive(false);
					m_SpecialPress.SetActive(false);
					first = true;
				}
				
				m_BannerObj[num].transform.FindChild("Selectframe(Clone)").gameObject.SetActive(true);
			}
			else	// 違うやつ持ち出す
			{
				m_BannerObj[num].transform.FindChild("Selectframe(Clone)").gameObject.SetActive(false);
			}
			num++;
		}

		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
	}

	//! イベントガチャ画面へ
	public void OnEvent()
	{
		int num = 0;
		bool first = false;
		foreach(MstGacha g in m_MstGacha)
		{
			if(g.GachaType==2)		//イベント
			{
				// 最初の1個だけ実行する
				if(!first)
				{
					m_Center.CenterOn(m_BannerObj[num].transform);
					m_NowPointObj.transform.parent = m_InsPointObj[num].transform;
					m_NowPointObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
					
					//タブ切り替え
					m_Proscout.SetActive(true);
					m_Weapon.SetActive(true);
					m_Friend.SetActive(true);
					m_Event.SetActive(false);
					if(!m_SpecialOff.activeSelf)
					{
						m_Special.SetActive(true);
					}
					m_ProscoutPress.SetActive(false);
					m_WeaponPress.SetActive(false);
					m_FriendPress.SetActive(false);
					m_EventPress.SetActive(true);
					m_SpecialPress.SetActive(false);
					first = true;
				}
				
				m_BannerObj[num].transform.FindChild("Selectframe(Clone)").gameObject.SetActive(true);
			}
			else	// 違うやつ持ち出す
			{
				m_BannerObj[num].transform.FindChild("Selectframe(Clone)").gameObject.SetActive(false);
			}
			num++;
		}

		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
	}

	//! スペシャルガチャ画面へ
	public void OnSpecial()
	{
		int num = 0;
		bool first = false;
		foreach(MstGacha g in m_MstGacha)
		{
			if(g.GachaType==5)		//スペシャル
			{
				// 最初の1個だけ実行する
				if(!first)
				{
					m_Center.CenterOn(m_BannerObj[num].transform);
					m_NowPointObj.transform.parent = m_InsPointObj[num].transform;
					m_NowPointObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
					
					//タブ切り替え
					m_Proscout.SetActive(true);
					m_Weapon.SetActive(true);
					m_Friend.SetActive(true);
					if(!m_EventOff.activeSelf)
					{
						m_Event.SetActive(true);
					}
					m_Special.SetActive(false);
					m_ProscoutPress.SetActive(false);
					m_WeaponPress.SetActive(false);
					m_FriendPress.SetActive(false);
					m_EventPress.SetActive(false);
					m_SpecialPress.SetActive(true);
					first = true;
				}
				
				m_BannerObj[num].transform.FindChild("Selectframe(Clone)").gameObject.SetActive(true);
			}
			else	// 違うやつ持ち出す
			{
				m_BannerObj[num].transform.FindChild("Selectframe(Clone)").gameObject.SetActive(false);
			}
			num++;
		}

		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
	}



	// クリスタルショップボタン押し
	public void OnCrystalShop()
	{
		CommonUIMain.GotoNextScene("Crystalshop", false, null, delegate(BelradorUIMain self)
		{
			// When GotoNextScene invokes this callback, re-arming the state makes the next Update
			// reselect the pro scout tab and reshow the common UI.
			m_state = StateInitialize;
		});

		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
	}

	#endregion
}
