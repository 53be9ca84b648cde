/*
 * Runs the party organization screen. It loads the owned units and saved parties, shows one of
 * five parties in three slots (leader, member 2, member 3) with SD models, lists owned units as
 * pages of icons in a grid, and has a second mode for choosing the helper (reinforcement) unit.
 * Start loads the data asynchronously and then hands work to Update through the one-shot m_state
 * delegate. Grid taps reach PartyChangeUnit or HelperChangeUnit through OnIconPressRelease,
 * depending on which window is visible. m_SelectMember (slot 0-2) is shared by the slot tap
 * handlers, CostCheck, PartyChangeUnit and OnPartyMemberRemove, and m_PartyUnits mirrors the slots
 * to drive the in-party markers on the grid. The shown party is sent with PartyOrganize before
 * switching parties, entering helper mode or leaving the scene, and the helper is sent with
 * ReinforcementsSet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Belrador.System.API;

/// <summary>
/// 団員編成メイン.
/// </summary>
public class PartyMenuMain : BelradorUIMain
{
    /// <summary>
    /// 状態.
    /// </summary>
    private enum SELECT_MODE
    {
        /// <summary>
        /// PARTY is the mode for editing the three slots; OnMember returns to it and Start sets it.
        /// </summary>
        PARTY,		//団員
        /// <summary>
        /// HELPER is entered through OnHelper; DispUnitIcon checks the mode to decide whether to
        /// redraw the in-party markers or the single helper marker.
        /// </summary>
        HELPER,		//助っ人
    }

    /// <summary>
    /// ユニット表示最大数.
    /// </summary>
    private const int UNIT_DISP_MAX = 30;

    /// <summary>
    /// シーン名.
    /// </summary>
	public static readonly string SceneName = "PartyOrganization";

    /// <summary>
    /// パーティ編成ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject m_PartyWindow = null;

    /// <summary>
    /// リーダー.
    /// </summary>
    [SerializeField]
    private PartyMemberInfo m_LeaderMember = null;

    /// <summary>
    /// メンバー2.
    /// </summary>
    [SerializeField]
    private PartyMemberInfo m_PartyMember2 = null;

    /// <summary>
    /// メンバー3.
    /// </summary>
    [SerializeField]
    private PartyMemberInfo m_PartyMember3 = null;

    /// <summary>
    /// パーティ番号.
    /// </summary>
    [SerializeField]
    private UILabel m_PartyNumber = null;

    /// <summary>
    /// 助っ人ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject m_HelperWindow = null;

    /// <summary>
    /// 助っ人.
    /// </summary>
    [SerializeField]
    private PartyMemberInfo m_Helper = null;

    /// <summary>
    /// 最大コスト.
    /// </summary>
    [SerializeField]
    private UILabel m_CostMax = null;

    /// <summary>
    /// ヘルプパネル.
    /// </summary>
    [SerializeField]
    private GameObject m_HelpPanel = null;

    /// <summary>
    /// 団員パネル.
    /// </summary>
    [SerializeField]
    private GameObject m_PartyPanel = null;

    /// <summary>
    /// 外すパネル.
    /// </summary>
    [SerializeField]
    private GameObject m_RemovePanel = null;

    /// <summary>
    /// メインラベル.
    /// </summary>
    [SerializeField]
    private UILabel m_MainLabel = null;

    /// <summary>
    /// グリッド.
    /// </summary>
    [SerializeField]
    private UIGrid m_Grid = null;

    /// <summary>
    /// ユニット数表示.
    /// </summary>
    [SerializeField]
    private UILabel m_UnitListMax = null;

    /// <summary>
    /// 空白1.
    /// </summary>
    [SerializeField]
    private GameObject m_Empty1;

    /// <summary>
    /// 空白2.
    /// </summary>
    [SerializeField]
    private GameObject m_Empty2;

    /// <summary>
    /// 空白3.
    /// </summary>
    [SerializeField]
    private GameObject m_Empty3;

    /// <summary>
    /// 選択オブジェ.
    /// </summary>
    [SerializeField]
    private GameObject m_SelectObj = null;

    /// <summary>
    /// ソートラベル.
    /// </summary>
    [SerializeField]
    private UILabel m_SortLabel = null;

    /// <summary>
    /// ページラベル.
    /// </summary>
    [SerializeField]
    private UILabel m_PageLabel = null;

    /// <summary>
    /// スクロールイフュー.
    /// </summary>
    [SerializeField]
    private UIScrollView m_View = null;

    /// <summary>
    /// 編成中アイコン.
    /// </summary>
    [SerializeField]
    private GameObject m_Organizationicon = null;

    /// <summary>
    /// ページ左矢印.
    /// </summary>
    [SerializeField]
    private GameObject m_LeftArrow = null;

    /// <summary>
    /// ページ右矢印.
    /// </summary>
    [SerializeField]
    private GameObject m_RightArrow = null;

    /// <summary>
    /// パーティ左矢印.
    /// </summary>
    [SerializeField]
    private GameObject m_PartyLeftArrow = null;

    /// <summary>
    /// パーティ右矢印.
    /// </summary>
    [SerializeField]
    private GameObject m_PartyRightArrow = null;

    /// <summary>
    /// ユニットカメラ.
    /// </summary>
    [SerializeField]
    private Camera m_SDUnitCamera;

    /// <summary>
    /// パーティー配列.
    /// </summary>
    private Party[] m_parties;

    /// <summary>
    /// 現在パーティ.
    /// </summary>
    private int m_NowParty;

    /// <summary>
    /// 状態.
    /// </summary>
    private Action m_state;

    /// <summary>
    /// ユニット配列.
    /// </summary>
    private Unit[] m_UnitList;

    /// <summary>
    /// 表示ユニットリスト.
    /// </summary>
    private List<Unit> m_DispUnit = new List<Unit>();

    /// <summary>
    /// パーティユニット配列.
    /// </summary>
    Unit[] m_PartyUnits;

    /// <summary>
    /// ユニットリストページ.
    /// </summary>
    private int m_UnitListPage;

    /// <summary>
    /// ユニットリストページ最大値.
    /// </summary>
    private int m_UnitListPageMax;

    /// <summary>
    /// 選択状態.
    /// </summary>
    private int m_SelectMember;

    /// <summary>
    /// 編成中アイコン生成物.
    /// </summary>
    GameObject[] m_InsOrganizationicon = new GameObject[3];

    /// <summary>
    /// 助っ人アイコン生成物.
    /// </summary>
    GameObject m_InsHelperSelect = null;

    /// <summary>
    /// 選択モード.
    /// </summary>
    private SELECT_MODE m_SelectMode;

    /// <summary>
    /// シーン.
    /// </summary>
	protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// シーン開始.
    /// </summary>
    /// <returns>列挙.</returns>
    protected override IEnumerator Start()
	{
        // The base Start coroutine must finish first, so the tutorial registration and the data
        // requests run only after the base screen setup is done.
        yield return StartCoroutine(base.Start());

        // Passes this screen to the tutorial controller's OverrideEvent, first with no button and
        // then once with each empty-slot placeholder's UIButton.
        m_tutorialPhaseCtrl.OverrideEvent(this, null);
        m_tutorialPhaseCtrl.OverrideEvent(this, m_Empty1.GetComponent<UIButton>());
        m_tutorialPhaseCtrl.OverrideEvent(this, m_Empty2.GetComponent<UIButton>());
        m_tutorialPhaseCtrl.OverrideEvent(this, m_Empty3.GetComponent<UIButton>());

        // パーティ情報取得
        DataManager.Instance.GetUnitsWithWeaponList((Unit[] units) =>
            {
                // Parties are requested only after units arrive, so both arrays are assigned
                // together inside the inner callback. A failed party fetch goes to Home; the unit
                // request is given null for its failure callback.
                DataManager.Instance.GetPartyList((Party[] parties) =>
                    {
                        m_parties = parties;
                        m_UnitList = units;
                        m_UnitListPage = 0;
                        // This is the last zero-based page index. With 65 units, (65 - 1) / 30 =
                        // 2, so pages 0..2 show as "1/3". With 30 units, 29 / 30 = 0, giving one
                        // page. With no units, C# integer division truncates -1 / 30 to 0, so the
                        // label still reads "1/1".
                        m_UnitListPageMax = (m_UnitList.Length - 1) / UNIT_DISP_MAX;

                        // ユニット情報表示
                        DispDispUnitIcon();

                        // ページラベル表示
                        m_PageLabel.text = string.Format("{0}/{1}", m_UnitListPage + 1, m_UnitListPageMax + 1);

                        // ユニット数表示.
                        m_UnitListMax.text = string.Format("{0}/{1}", m_UnitList.Length, DataManager.Instance.User.MaxUnits);

                        // The page arrows are switched on only when there are two or more pages;
                        // otherwise they keep the active state they have in the scene.
                        if (0 < m_UnitListPageMax)
                        {
                            m_LeftArrow.SetActive(true);
                            m_RightArrow.SetActive(true);
                        }

                        // The leader slot starts selected and m_SelectMember matches it, so the
                        // first grid tap places a unit as leader.
                        m_LeaderMember.SetSelect();
                        m_SelectMember = 0;
                        m_SelectMode = SELECT_MODE.PARTY;

                        // Creating the models and showing the party are deferred to the next
                        // Update through the state delegate instead of running inside this
                        // callback.
                        m_state = StateInitialize;

                    }, () =>
                    {
                        // A failed party list request leaves the screen and goes to Home.
                        CommonUIMain.GotoNextScene("Home");
                    });
            }, null);
    }

    /// <summary>
    /// シーン終了.
    /// </summary>
    public override void BeforeExitScene(Action<bool> callback, bool isBack)
    {
        // Party indexes are one-based here, so m_NowParty 0 (shown as "A") is sent as Index 1. The
        // leader always goes to position 1. Slots 2 and 3 are added only when their panel is
        // active, because an emptied slot has its GameObject deactivated.
        Party party = new Party() { Index = m_NowParty + 1 };
        party.AddMemberAt(1, m_LeaderMember.GetUnit());
        if (m_PartyMember2.gameObject.activeSelf)
        {
            party.AddMemberAt(2, m_PartyMember2.GetUnit());
        }
        if (m_PartyMember3.gameObject.activeSelf)
        {
            party.AddMemberAt(3, m_PartyMember3.GetUnit());
        }
        // The calls are chained: the party is saved first, then the helper unit id, then the user
        // is reloaded. callback(true) runs only when all three succeed; any failure goes to Home,
        // and callback is then never invoked.
        Server.Instance.PartyOrganize(party, (Belrador.System.API.PartyOrganizeResponse res) =>
            {
                Server.Instance.ReinforcementsSet(m_Helper.GetUnit().ID, (Belrador.System.API.ReinforcementsSetResponse res2) =>
                {
                    DataManager.Instance.ReloadUser((User user) =>
                        {
                            callback(true);
                        }, () =>
                        {
                            CommonUIMain.GotoNextScene("Home");
                        });
                }, () =>
                {
                    CommonUIMain.GotoNextScene("Home");
                });

                // This line runs right after ReinforcementsSet is started, without waiting for it
                // to finish, so the current party index is stored as soon as PartyOrganize
                // succeeds.
                ClientInfo.CurrentPartyIndex.Value = m_NowParty + 1;

            }, () =>
            {
                CommonUIMain.GotoNextScene("Home");
            });
    }

    /// <summary>
    /// 毎フレーム呼ばれる.
    /// </summary>
    private void Update()
    {
        // 状態
        if (m_state != null)
        {
            // Each state method sets m_state back to null when it ends, so a state assigned here
            // runs on a single frame only.
            m_state();
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    private void StateInitialize()
    {
        // Holds three empty entries, one per slot, so three SD model objects are created.
        // SetPartyDisp later fills them through SDUnit.ChangeInstance with index 0-2.
        Unit[] units = new Unit[3];
        // SDユニット生成
        GameObject[] obj = SDUnit.CreateInstance(units, m_SDUnitCamera, this.gameObject);
        int num = 0;
        // The returned objects are matched to slots by order: object 0 goes under the leader, 1
        // under member 2 and 2 under member 3, each at local offset (-65, -65) and scale 55. The
        // parent set here is what OnSDUnitPressRelease uses to tell which slot was tapped.
        foreach (GameObject unit in obj)
        {
            if (num == 0)
            {
                unit.transform.parent = m_LeaderMember.transform;
                unit.transform.localPosition = new Vector3(-65f, -65f, 0f);
                unit.transform.localScale = new Vector3(55f, 55f, 55f);
            }
            else if (num == 1)
            {
                unit.transform.parent = m_PartyMember2.transform;
                unit.transform.localPosition = new Vector3(-65f, -65f, 0f);
                unit.transform.localScale = new Vector3(55f, 55f, 55f);
            }
            else if (num == 2)
            {
                unit.transform.parent = m_PartyMember3.transform;
                unit.transform.localPosition = new Vector3(-65f, -65f, 0f);
                unit.transform.localScale = new Vector3(55f, 55f, 55f);
            }
            num++;
        }
        // 現在のパーティー番号.
        m_NowParty = ClientInfo.CurrentPartyIndex.Value - 1;
        // パーティ情報表示
        SetPartyDisp();
        // 助っ人情報表示
        foreach (Unit unit in m_UnitList)
        {
            // Searches the owned units for the user's current reinforcement unit id. The first
            // match becomes the helper; if nothing matches, m_Helper keeps whatever unit it
            // already had.
            if (unit.ID == DataManager.Instance.User.ReinforcementUnitId)
            {
                m_Helper.SetUnit(unit);
                break;
            }
        }
        // 共通表示
        CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
        // The help panel, remove panel and party arrows are enabled only once the party has been
        // shown.
        m_HelpPanel.SetActive(true);
        m_RemovePanel.SetActive(true);
        m_PartyLeftArrow.SetActive(true);
        m_PartyRightArrow.SetActive(true);

        // Clearing the state makes initialization run once.
        m_state = null;
    }

    /// <summary>
    /// パーティ情報表示変更.
    /// </summary>
    private void StatePartyDisplay()
    {
        // Fetches all parties again after a party switch, so the slots show what was saved for the
        // new m_NowParty. The display is updated in the callback, which may run on a later frame;
        // a failed fetch goes to Home.
        DataManager.Instance.GetPartyList((Party[] parties) =>
        {
            m_parties = parties;
            // パーティ情報表示
            SetPartyDisp();
        }, () =>
        {
            CommonUIMain.GotoNextScene("Home");
        });

        // The state is cleared right away rather than in the callback, so the fetch is started
        // only once even while the response is pending.
        m_state = null;
    }

    /// <summary>
    /// パーティ情報表示.
    /// </summary>
    private void SetPartyDisp()
    {
        // Adds up the unit cost plus any equipped weapon cost over the filled slots, and shows the
        // total against User.DeckCost.
        int allCost = 0;

        // サーバから情報引っ張ってくる.
        Party party = null;
        // Finds the party whose one-based Index equals m_NowParty + 1. If none matches, party
        // stays null and all three slots are shown empty.
        foreach (Party p in m_parties)
        {
            if (m_NowParty + 1 == p.Index)
            {
                party = p;
                break;
            }
        }

        // 空にして対処.
        m_LeaderMember.SetUnit((Unit)null);
        // All three slots are cleared first, so an unfilled slot never keeps the previous party's
        // unit.
        m_PartyMember2.SetUnit((Unit)null);
        m_PartyMember3.SetUnit((Unit)null);

        if (party != null)
        {
            // Entry 0 is the leader and entries 1 and 2 are the other members; a null entry means
            // that position is empty. m_PartyUnits holds what is shown and later feeds the
            // in-party markers and OnMember's model rebuild.
            m_PartyUnits = party.GetMember().ToArray();
            // For a filled slot, the SD model at this index is switched to the unit, its panel is
            // shown, the placeholder is hidden and the cost is added. For example, a unit cost of
            // 12 with a weapon cost of 3 adds 15.
            if (m_PartyUnits[0] != null)
            {
                SDUnit.ChangeInstance(m_PartyUnits[0], 0);
                m_LeaderMember.SetUnit(m_PartyUnits[0]);
                m_Empty1.SetActive(false);
                allCost += m_PartyUnits[0].Parameter.Cost;
                if (m_PartyUnits[0].Weapon != null)
                {
                    allCost += m_PartyUnits[0].Weapon.Cost;
                }
            }
            else
            {
                // An empty leader position hides the panel and shows the placeholder. Unlike slots
                // 2 and 3, the SD model at index 0 is not destroyed here.
                m_LeaderMember.gameObject.SetActive(false);
                m_Empty1.SetActive(true);
            }
            if (m_PartyUnits[1] != null)
            {
                SDUnit.ChangeInstance(m_PartyUnits[1], 1);
                m_PartyMember2.SetUnit(m_PartyUnits[1]);
                m_Empty2.SetActive(false);
                allCost += m_PartyUnits[1].Parameter.Cost;
                if (m_PartyUnits[1].Weapon != null)
                {
                    allCost += m_PartyUnits[1].Weapon.Cost;
                }
            }
            else
            {
                // For an empty member position, the slot's SD model is destroyed before the
                // placeholder is shown, so no model stays visible on an empty slot.
                SDUnit.DestorySdUnitCharacter(1);
                m_PartyMember2.gameObject.SetActive(false);
                m_Empty2.SetActive(true);
            }
            if (m_PartyUnits[2] != null)
            {
                SDUnit.ChangeInstance(m_PartyUnits[2], 2);
                m_PartyMember3.SetUnit(m_PartyUnits[2]);
                m_Empty3.SetActive(false);
                allCost += m_PartyUnits[2].Parameter.Cost;
                if (m_PartyUnits[2].Weapon != null)
                {
                    allCost += m_PartyUnits[2].Weapon.Cost;
                }
            }
            else
            {
                SDUnit.DestorySdUnitCharacter(2);
                m_PartyMember3.gameObject.SetActive(false);
                m_Empty3.SetActive(true);
            }
        }
        else
        {
            // With no saved party for this index, m_PartyUnits becomes an array of
            // ClientInfo.PARTY_MEMBER_MAX null entries, so later writes by slot index have room.
            m_PartyUnits = new Unit[ClientInfo.PARTY_MEMBER_MAX];
            m_LeaderMember.gameObject.SetActive(false);
            m_Empty1.SetActive(true);
            m_PartyMember2.gameObject.SetActive(false);
            m_Empty2.SetActive(true);
            m_PartyMember3.gameObject.SetActive(false);
            m_Empty3.SetActive(true);
        }

        // Sets the party letter and the label's x position by index; each letter sits 24 units
        // further right (99, 123, 147, 171, 195). Any index outside 0-4 leaves the label
        // unchanged.
        if (m_NowParty == 0)
        {
            m_PartyNumber.text = "A";
            m_PartyNumber.transform.localPosition = new Vector3(99f, 0f, 0f);
        }
        else if (m_NowParty == 1)
        {
            m_PartyNumber.text = "B";
            m_PartyNumber.transform.localPosition = new Vector3(123f, 0f, 0f);
        }
        else if (m_NowParty == 2)
        {
            m_PartyNumber.text = "C";
            m_PartyNumber.transform.localPosition = new Vector3(147f, 0f, 0f);
        }
        else if (m_NowParty == 3)
        {
            m_PartyNumber.text = "D";
            m_PartyNumber.transform.localPosition = new Vector3(171f, 0f, 0f);
        }
        else if (m_NowParty == 4)
        {
            m_PartyNumber.text = "E";
            m_PartyNumber.transform.localPosition = new Vector3(195f, 0f, 0f);
        }

        // Shows "total/limit", for example "27/40" when the slots add up to 27 and DeckCost is 40.
        m_CostMax.text = string.Format("{0}/{1}", allCost, DataManager.Instance.User.DeckCost);

        // 編成中処理
        SetOrganizationiconDisp();
    }

    /// <summary>
    /// SDユニット選択.
    /// </summary>
    /// <param name="obj">SDユニット.</param>
    private void OnSDUnitPressRelease(GameObject obj)
    {
        // SD models are children of the slot panels, as set in StateInitialize and OnMember, so a
        // model's parent identifies the tapped slot. A model under any other parent, such as the
        // helper panel, changes nothing.
        if (obj.transform.parent == m_LeaderMember.transform)
        {
            m_LeaderMember.SetSelect();
            m_SelectMember = 0;
        }
        else if (obj.transform.parent == m_PartyMember2.transform)
        {
            m_PartyMember2.SetSelect();
            m_SelectMember = 1;
        }
        else if (obj.transform.parent == m_PartyMember3.transform)
        {
            m_PartyMember3.SetSelect();
            m_SelectMember = 2;
        }
    }

    /// <summary>
    /// リーダー編成パネル.
    /// </summary>
    public void OnLeaderPanel()
    {
        // Taps are ignored until the slot's info panel reports that it is initialized.
        if (!m_LeaderMember.IsInitialized)
        {
            return;
        }
        // A slot can be selected here only while its placeholder is hidden, meaning it holds a
        // unit; taps on an empty slot go through OnEmptyPanel1 instead.
        if (!m_Empty1.activeSelf)
        {
            SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
            m_LeaderMember.SetSelect();
            m_SelectMember = 0;
        }
    }

    /// <summary>
    /// メンバー2編成パネル.
    /// </summary>
    public void OnMember2Panel()
    {
        // Does the same as OnLeaderPanel for slot 2, setting m_SelectMember to 1.
        if (!m_PartyMember2.IsInitialized)
        {
            return;
        }
        if (!m_Empty2.activeSelf)
        {
            SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
            m_PartyMember2.SetSelect();
            m_SelectMember = 1;
        }
    }

    /// <summary>
    /// メンバー3編成パネル.
    /// </summary>
    public void OnMember3Panel()
    {
        // Does the same as OnLeaderPanel for slot 3, setting m_SelectMember to 2.
        if (!m_PartyMember3.IsInitialized)
        {
            return;
        }
        if (!m_Empty3.activeSelf)
        {
            SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
            m_PartyMember3.SetSelect();
            m_SelectMember = 2;
        }
    }

    /// <summary>
    /// 空パネル1枠.
    /// </summary>
    public void OnEmptyPanel1()
    {
        // An empty slot has no info panel to show selection, so the shared selection marker is
        // parented under the placeholder and centered on it. The next grid tap then fills this
        // slot.
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        m_SelectObj.SetActive(true);
        m_SelectObj.transform.parent = m_Empty1.transform;
        m_SelectObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        m_SelectMember = 0;
    }

    /// <summary>
    /// 空パネル2枠.
    /// </summary>
    public void OnEmptyPanel2()
    {
        // Moves the selection marker onto the slot 2 placeholder, so the next grid tap fills
        // member 2.
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        m_SelectObj.SetActive(true);
        m_SelectObj.transform.parent = m_Empty2.transform;
        m_SelectObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        m_SelectMember = 1;
    }

    /// <summary>
    /// 空パネル3枠.
    /// </summary>
    public void OnEmptyPanel3()
    {
        // Moves the selection marker onto the slot 3 placeholder, so the next grid tap fills
        // member 3.
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        m_SelectObj.SetActive(true);
        m_SelectObj.transform.parent = m_Empty3.transform;
        m_SelectObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        m_SelectMember = 2;
    }

    /// <summary>
    /// パーティメンバー削除.
    /// </summary>
    public void OnPartyMemberRemove()
    {
        // Only slots 2 and 3 can be removed. With the leader selected (m_SelectMember 0), only the
        // sound plays and the cost is recomputed.
        SoundManager.Instance.PlaySE(SoundManager.SE_16, false);
        // メンバー削除
        if (m_SelectMember == 1)
        {
            SDUnit.DestorySdUnitCharacter(1);
            m_PartyMember2.SetUnit(null);
            m_PartyMember2.gameObject.SetActive(false);
            m_Empty2.SetActive(true);
            // The selection marker moves onto the now-empty placeholder, so the same slot stays
            // selected and can be filled again.
            m_SelectObj.transform.parent = m_Empty2.transform;
            m_SelectObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        if (m_SelectMember == 2)
        {
            SDUnit.DestorySdUnitCharacter(2);
            m_PartyMember3.SetUnit(null);
            m_PartyMember3.gameObject.SetActive(false);
            m_Empty3.SetActive(true);
            m_SelectObj.transform.parent = m_Empty3.transform;
            m_SelectObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        }

        // Rebuilds m_PartyUnits from the panel states and recomputes the total the same way
        // SetPartyDisp does. Inactive member panels set their entry to null, so their in-party
        // markers disappear on the redraw below.
        int allCost = 0;
        // The leader entry is written only while the leader panel is active; otherwise the earlier
        // entry is kept.
        if (m_LeaderMember.gameObject.activeSelf)
        {
            m_PartyUnits[0] = m_LeaderMember.GetUnit();
            allCost += m_PartyUnits[0].Parameter.Cost;
            if (m_PartyUnits[0].Weapon != null)
            {
                allCost += m_PartyUnits[0].Weapon.Cost;
            }
        }
        if (m_PartyMember2.gameObject.activeSelf)
        {
            m_PartyUnits[1] = m_PartyMember2.GetUnit();
            allCost += m_PartyUnits[1].Parameter.Cost;
            if (m_PartyUnits[1].Weapon != null)
            {
                allCost += m_PartyUnits[1].Weapon.Cost;
            }
        }
        else
        {
            m_PartyUnits[1] = null;
        }
        if (m_PartyMember3.gameObject.activeSelf)
        {
            m_PartyUnits[2] = m_PartyMember3.GetUnit();
            allCost += m_PartyUnits[2].Parameter.Cost;
            if (m_PartyUnits[2].Weapon != null)
            {
                allCost += m_PartyUnits[2].Weapon.Cost;
            }
        }
        else
        {
            m_PartyUnits[2] = null;
        }
        // コスト描画
        m_CostMax.text = string.Format("{0}/{1}", allCost, DataManager.Instance.User.DeckCost);

        // 編成中処理
        SetOrganizationiconDisp();
    }

    /// <summary>
    /// コストオーバーチェック.
    /// </summary>
    /// <param name="unit">ユニット.</param>
    /// <returns>結果.</returns>
    private bool CostCheck(Unit unit)
    {
        // Works out the party that placing unit into the selected slot would produce, using a
        // separate array so the panels stay untouched, and returns false when that party's cost
        // would exceed User.DeckCost. The swap rules below copy PartyChangeUnit, so the check
        // prices the same arrangement that the change would create.
        int allCost = 0;
        Unit[] tmpUnit = new Unit[3];
        tmpUnit[0] = m_LeaderMember.GetUnit();
        tmpUnit[1] = m_PartyMember2.GetUnit();
        tmpUnit[2] = m_PartyMember3.GetUnit();
        // コスト入れ替え
        if (m_SelectMember == 0)
        {
            // With the leader selected, if the unit already sits in slot 2 or 3, the current
            // leader moves into that slot. For example, leader A costs 10 and member 2 B costs 8;
            // choosing B as leader gives [B, A, member 3], so the total does not change.
            if (tmpUnit[1] != null && tmpUnit[0] != null && m_PartyMember2.GetUnit().ID == unit.ID)
            {
                tmpUnit[1] = tmpUnit[0];
            }
            if (tmpUnit[2] != null && tmpUnit[0] != null && m_PartyMember3.GetUnit().ID == unit.ID)
            {
                tmpUnit[2] = tmpUnit[0];
            }
            tmpUnit[0] = unit;
        }
        else if (m_SelectMember == 1)
        {
            // If the unit is the current leader and slot 2 is filled, the two swap, and the leader
            // position gets the old member 2.
            if (tmpUnit[0] != null && tmpUnit[1] != null && m_LeaderMember.GetUnit().ID == unit.ID)
            {
                tmpUnit[0] = tmpUnit[1];
            }
            // If the unit is already member 3, slot 3 receives the current member 2. That may be
            // null, which leaves slot 3 empty, just as PartyChangeUnit empties it.
            if (tmpUnit[2] != null && m_PartyMember3.GetUnit().ID == unit.ID)
            {
                tmpUnit[2] = tmpUnit[1];
            }
            bool setMember = true;
            // Choosing the current leader for an empty slot is refused by PartyChangeUnit without
            // any change, so the simulation also leaves the party as it is.
            if (tmpUnit[0] != null && tmpUnit[1] == null && m_LeaderMember.GetUnit().ID == unit.ID)
            {
                setMember = false;
            }
            if (setMember)
            {
                tmpUnit[1] = unit;
            }
        }
        else if (m_SelectMember == 2)
        {
            // Same swap rule as slot 2, applied to slot 3: the current leader trades places with
            // member 3 when the chosen unit is the leader.
            if (tmpUnit[0] != null && tmpUnit[2] != null && m_LeaderMember.GetUnit().ID == unit.ID)
            {
                tmpUnit[0] = tmpUnit[2];
            }
            if (tmpUnit[1] != null && m_PartyMember2.GetUnit().ID == unit.ID)
            {
                tmpUnit[1] = tmpUnit[2];
            }
            bool setMember = true;
            // The same no-change case as for slot 2: the current leader cannot be moved into an
            // empty slot 3.
            if (tmpUnit[0] != null && tmpUnit[2] == null && m_LeaderMember.GetUnit().ID == unit.ID)
            {
                setMember = false;
            }
            if (setMember)
            {
                tmpUnit[2] = unit;
            }
        }
        // コスト計算
        if (tmpUnit[0] != null)
        {
            allCost += tmpUnit[0].Parameter.Cost;
            if (tmpUnit[0].Weapon != null)
            {
                allCost += tmpUnit[0].Weapon.Cost;
            }
        }
        if (tmpUnit[1] != null)
        {
            allCost += tmpUnit[1].Parameter.Cost;
            if (tmpUnit[1].Weapon != null)
            {
                allCost += tmpUnit[1].Weapon.Cost;
            }
        }
        if (tmpUnit[2] != null)
        {
            allCost += tmpUnit[2].Parameter.Cost;
            if (tmpUnit[2].Weapon != null)
            {
                allCost += tmpUnit[2].Weapon.Cost;
            }
        }
        // 最大コスト以上
        if (allCost > DataManager.Instance.User.DeckCost)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// ダイアログボタン.
    /// </summary>
    public void OnDialogButton()
    {
        // Shows again the common UI that was hidden while the cost dialog was open.
        CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
    }

    /// <summary>
    /// ユニットアイコン変更.
    /// </summary>
    private void OnIconPressRelease(GameObject obj)
    {
        // Grid taps are routed by which window is visible, party editing or helper choice. When
        // neither window is active, the tap does nothing.
        if (m_PartyWindow.activeSelf)
        {
            PartyChangeUnit(obj);
            // After any party tap, including one refused by the cost check, an open tutorial moves
            // on to its next step.
            if (m_tutorialPhaseCtrl.IsShown)
            {
                m_tutorialPhaseCtrl.ShowNextStep();

            }
        }
        else if (m_HelperWindow.activeSelf)
        {
            HelperChangeUnit(obj);
        }
    }

    /// <summary>
    /// 助っ人ユニット変更.
    /// </summary>
    /// <param name="obj">アイコン情報.</param>
    private void HelperChangeUnit(GameObject obj)
    {
        // Choosing a helper needs no cost check. In helper mode OnHelper recreated the SD models
        // with only the helper, so the helper's model is at index 0.
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        // The tapped icon carries its unit in UnitIcon.UnitData.
        Unit unit = obj.GetComponent<UnitIcon>().UnitData;

        // ユニット情報渡す.
        SDUnit.ChangeInstance(unit, 0);
        m_Helper.SetUnit(unit);
        // カーソル付け直し
        SetHelperSelectDisp(unit);
    }

    /// <summary>
    /// パーティユニット変更.
    /// </summary>
    /// <param name="obj">アイコン情報.</param>
    private void PartyChangeUnit(GameObject obj)
    {
        int allCost = 0;
        Unit unit = obj.GetComponent<UnitIcon>().UnitData;
        // A refused placement hides the common UI and opens the cost-over dialog, leaving the
        // party unchanged. The dialog's button calls OnDialogButton to bring the UI back.
        if (!CostCheck(unit))
        {
            CommonUIMain.Instance.HideCommonUI(true, true, true, true);
            ErrorDialog.OpenErrorDialog(this.gameObject, "コストオーバー", "パーティーコストがオーバーしているため\n編成を完了できません。\nパーティーを組む時はコストが収まるように\n気をつけましょう。",
            () =>
                {
                    OnDialogButton();
                });
            return;
        }
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);

        // Places the unit into slot m_SelectMember. If the unit already sits in another slot, the
        // two are swapped so no unit appears twice. When the selected slot is empty there is
        // nothing to swap back, so the other slot is emptied instead.
        if (m_SelectMember == 0)
        {
            // 他に入っていたら入れ替え
            if (m_PartyMember2.gameObject.activeSelf && m_PartyMember2.GetUnit().ID == unit.ID)
            {
                // Example: leader A and member 2 B. Picking B for the leader moves A into slot 2
                // (model index 1) and B into the leader slot.
                if (m_LeaderMember.gameObject.activeSelf)
                {
                    SDUnit.ChangeInstance(m_LeaderMember.GetUnit(), 1);
                    m_PartyMember2.SetUnit(m_LeaderMember.GetUnit());
                }
                else
                {
                    // With no leader to swap in, slot 2 is emptied: its model is destroyed, its
                    // panel hidden and its placeholder shown.
                    SDUnit.DestorySdUnitCharacter(1);
                    m_PartyMember2.SetUnit(null);
                    m_PartyMember2.gameObject.SetActive(false);
                    m_Empty2.SetActive(true);
                }
            }
            if (m_PartyMember3.gameObject.activeSelf && m_PartyMember3.GetUnit().ID == unit.ID)
            {
                if (m_LeaderMember.gameObject.activeSelf)
                {
                    SDUnit.ChangeInstance(m_LeaderMember.GetUnit(), 2);
                    m_PartyMember3.SetUnit(m_LeaderMember.GetUnit());
                }
                else
                {
                    SDUnit.DestorySdUnitCharacter(2);
                    m_PartyMember3.SetUnit(null);
                    m_PartyMember3.gameObject.SetActive(false);
                    m_Empty3.SetActive(true);
                }
            }
            // ユニット情報渡す.
            SDUnit.ChangeInstance(unit, 0);
            m_LeaderMember.SetUnit(unit);
            m_LeaderMember.SetSelect();
            m_Empty1.SetActive(false);
        }
        else if (m_SelectMember == 1)
        {
            // The leader position cannot be left empty. Picking the current leader for an empty
            // slot 2 returns without any change, which CostCheck mirrors, while a filled slot 2
            // swaps with the leader.
            if (m_LeaderMember.gameObject.activeSelf && m_LeaderMember.GetUnit().ID == unit.ID)
            {
                if (m_PartyMember2.gameObject.activeSelf)
                {
                    SDUnit.ChangeInstance(m_PartyMember2.GetUnit(), 0);
                    m_LeaderMember.SetUnit(m_PartyMember2.GetUnit());
                }
                else
                {
                    return;
                }
            }
            // If the unit is already member 3, slot 3 takes the current member 2, or becomes empty
            // when slot 2 was empty.
            if (m_PartyMember3.gameObject.activeSelf && m_PartyMember3.GetUnit().ID == unit.ID)
            {
                if (m_PartyMember2.gameObject.activeSelf)
                {
                    SDUnit.ChangeInstance(m_PartyMember2.GetUnit(), 2);
                    m_PartyMember3.SetUnit(m_PartyMember2.GetUnit());
                }
                else
                {
                    SDUnit.DestorySdUnitCharacter(2);
                    m_PartyMember3.SetUnit(null);
                    m_PartyMember3.gameObject.SetActive(false);
                    m_Empty3.SetActive(true);
                }
            }
            // ユニット情報渡す.
            SDUnit.ChangeInstance(unit, 1);
            m_PartyMember2.SetUnit(unit);
            m_PartyMember2.SetSelect();
            m_Empty2.SetActive(false);
        }
        else if (m_SelectMember == 2)
        {
            // The same rule as slot 2: the current leader swaps with a filled slot 3, and choosing
            // the leader for an empty slot 3 returns without any change.
            if (m_LeaderMember.gameObject.activeSelf && m_LeaderMember.GetUnit().ID == unit.ID)
            {
                if (m_PartyMember3.gameObject.activeSelf)
                {
                    SDUnit.ChangeInstance(m_PartyMember3.GetUnit(), 0);
                    m_LeaderMember.SetUnit(m_PartyMember3.GetUnit());
                }
                else
                {
                    return;
                }
            }
            // If the unit is already member 2, slot 2 takes the current member 3, or becomes empty
            // when slot 3 was empty.
            if (m_PartyMember2.gameObject.activeSelf && m_PartyMember2.GetUnit().ID == unit.ID)
            {
                if (m_PartyMember3.gameObject.activeSelf)
                {
                    SDUnit.ChangeInstance(m_PartyMember3.GetUnit(), 1);
                    m_PartyMember2.SetUnit(m_PartyMember3.GetUnit());
                }
                else
                {
                    SDUnit.DestorySdUnitCharacter(1);
                    m_PartyMember2.SetUnit(null);
                    m_PartyMember2.gameObject.SetActive(false);
                    m_Empty2.SetActive(true);
                }
            }
            // ユニット情報渡す.
            SDUnit.ChangeInstance(unit, 2);
            m_PartyMember3.SetUnit(unit);
            m_PartyMember3.SetSelect();
            m_Empty3.SetActive(false);
        }

        // After the move, m_PartyUnits and the cost label are rebuilt from the active panels. The
        // markers are then redrawn from m_PartyUnits.
        if (m_LeaderMember.gameObject.activeSelf)
        {
            m_PartyUnits[0] = m_LeaderMember.GetUnit();
            allCost += m_PartyUnits[0].Parameter.Cost;
            if (m_PartyUnits[0].Weapon != null)
            {
                allCost += m_PartyUnits[0].Weapon.Cost;
            }
        }
        if (m_PartyMember2.gameObject.activeSelf)
        {
            m_PartyUnits[1] = m_PartyMember2.GetUnit();
            allCost += m_PartyUnits[1].Parameter.Cost;
            if (m_PartyUnits[1].Weapon != null)
            {
                allCost += m_PartyUnits[1].Weapon.Cost;
            }
        }
        if (m_PartyMember3.gameObject.activeSelf)
        {
            m_PartyUnits[2] = m_PartyMember3.GetUnit();
            allCost += m_PartyUnits[2].Parameter.Cost;
            if (m_PartyUnits[2].Weapon != null)
            {
                allCost += m_PartyUnits[2].Weapon.Cost;
            }
        }
        // コスト描画
        m_CostMax.text = string.Format("{0}/{1}", allCost, DataManager.Instance.User.DeckCost);

        // 編成中処理
        SetOrganizationiconDisp();
    }

    /// <summary>
    /// 前の団員ボタン.
    /// </summary>
    public void PartyPrev()
    {
        // The shown party is saved before switching, so edits carry over. The switch happens only
        // in the success callback; no failure handler is passed.
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        // 送信用パーティー情報設定
        Party party = new Party() { Index = m_NowParty + 1 };
        party.AddMemberAt(1, m_LeaderMember.GetUnit());

        if (m_PartyMember2.gameObject.activeSelf)
        {
            party.AddMemberAt(2, m_PartyMember2.GetUnit());
        }
        if (m_PartyMember3.gameObject.activeSelf)
        {
            party.AddMemberAt(3, m_PartyMember3.GetUnit());
        }

        // パーティー編成API組もう.
        Server.Instance.PartyOrganize(party, (Belrador.System.API.PartyOrganizeResponse res) =>
        {
            // パーティー切り替え
            m_NowParty--;
            // There are five parties, 0-4, so stepping back from 0 wraps to 4 ("A" to "E").
            if (m_NowParty < 0)
            {
                m_NowParty = 4;
            }

            // The display refresh is deferred to StatePartyDisplay, which fetches the parties
            // again on the next frame.
            m_state = StatePartyDisplay;
        }, null);
    }

    /// <summary>
    /// 次の団員ボタン.
    /// </summary>
    public void PartyNext()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        // 送信用パーティー情報設定
        Party party = new Party() { Index = m_NowParty + 1 };
        party.AddMemberAt(1, m_LeaderMember.GetUnit());

        if (m_PartyMember2.gameObject.activeSelf)
        {
            party.AddMemberAt(2, m_PartyMember2.GetUnit());
        }
        if (m_PartyMember3.gameObject.activeSelf)
        {
            party.AddMemberAt(3, m_PartyMember3.GetUnit());
        }

        // パーティー編成API組もう.
        Server.Instance.PartyOrganize(party, (Belrador.System.API.PartyOrganizeResponse res) =>
        {
            // パーティー切り替え
            m_NowParty++;
            // Stepping forward past 4 wraps to 0 ("E" to "A").
            if (4 < m_NowParty)
            {
                m_NowParty = 0;
            }

            m_state = StatePartyDisplay;

        }, null);
    }

    /// <summary>
    /// 助っ人ボタン.
    /// </summary>
    public void OnHelper()
    {
        // Helper mode is entered only after the current party has been saved successfully.
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        // 送信用パーティー情報設定
        Party party = new Party() { Index = m_NowParty + 1 };
        party.AddMemberAt(1, m_LeaderMember.GetUnit());

        if (m_PartyMember2.gameObject.activeSelf)
        {
            party.AddMemberAt(2, m_PartyMember2.GetUnit());
        }
        if (m_PartyMember3.gameObject.activeSelf)
        {
            party.AddMemberAt(3, m_PartyMember3.GetUnit());
        }

        Server.Instance.PartyOrganize(party, (Belrador.System.API.PartyOrganizeResponse res) =>
        {
            // Swaps the party window for the helper window, hides the help and remove panels,
            // shows the party panel and sets the title.
            m_PartyWindow.SetActive(false);
            m_HelperWindow.SetActive(true);
            m_HelpPanel.SetActive(false);
            m_PartyPanel.SetActive(true);
            m_RemovePanel.SetActive(false);
            m_MainLabel.text = "助っ人選択";

            // 編成中処理
            for (int i = 0; i < m_InsOrganizationicon.Length; i++)
            {
                // The in-party markers are removed because helper mode shows a single helper
                // marker instead.
                Destroy(m_InsOrganizationicon[i]);
            }
            // SDユニットをユニットに変更
            SDUnit.DestorySDUnit();
            // All SD models are replaced by one model of the current helper, parented under the
            // helper panel with the same offset and scale as the slot models.
            GameObject obj = SDUnit.CreateInstance(m_Helper.GetUnit(), m_SDUnitCamera, this.gameObject);
            obj.transform.parent = m_Helper.transform;
            obj.transform.localPosition = new Vector3(-65f, -65f, 0f);
            obj.transform.localScale = new Vector3(55f, 55f, 55f);

            // From here on, DispUnitIcon draws the helper marker on page changes instead of the
            // in-party markers.
            m_SelectMode = SELECT_MODE.HELPER;
            SetHelperSelectDisp(m_Helper.GetUnit());

        }, null);
    }

    /// <summary>
    /// 団員ボタン.
    /// </summary>
    public void OnMember()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        // Leaving helper mode first saves the helper as the reinforcement; the screen switches
        // back only if that call succeeds.
        Server.Instance.ReinforcementsSet(m_Helper.GetUnit().ID, (Belrador.System.API.ReinforcementsSetResponse res) =>
        {
            m_PartyWindow.SetActive(true);
            m_HelperWindow.SetActive(false);
            m_HelpPanel.SetActive(true);
            m_PartyPanel.SetActive(false);
            m_RemovePanel.SetActive(true);
            m_MainLabel.text = "団員編成";

            // 編成中処理
            Destroy(m_InsHelperSelect);
            // SDユニットをユニットに変更
            SDUnit.DestorySDUnit();
            // The party models are rebuilt from m_PartyUnits in slot order 0-2 and parented to the
            // slot panels again, the same way StateInitialize does it.
            GameObject[] obj = SDUnit.CreateInstance(m_PartyUnits, m_SDUnitCamera, this.gameObject);
            int num = 0;
            foreach (GameObject unit in obj)
            {
                if (num == 0)
                {
                    unit.transform.parent = m_LeaderMember.transform;
                    unit.transform.localPosition = new Vector3(-65f, -65f, 0f);
                    unit.transform.localScale = new Vector3(55f, 55f, 55f);
                }
                else if (num == 1)
                {
                    unit.transform.parent = m_PartyMember2.transform;
                    unit.transform.localPosition = new Vector3(-65f, -65f, 0f);
                    unit.transform.localScale = new Vector3(55f, 55f, 55f);
                }
                else if (num == 2)
                {
                    unit.transform.parent = m_PartyMember3.transform;
                    unit.transform.localPosition = new Vector3(-65f, -65f, 0f);
                    unit.transform.localScale = new Vector3(55f, 55f, 55f);
                }
                num++;
            }

            m_SelectMode = SELECT_MODE.PARTY;

            // Puts back the in-party markers that were removed when helper mode began.
            SetOrganizationiconDisp();

        }, null);
    }

    /// <summary>
    /// ユニットリストのアイコン表示.
    /// </summary>
    private void DispDispUnitIcon()
    {
        // 並び替えの表示.
        string dispSortChoice;
        string dispSortOrder;
        // m_UnitList is sorted again by the shared sort setting every time this runs, and the
        // chosen field and order come back for the sort label.
        m_UnitList = CommonUIMain.SortUnitsByCurrentSetting(m_UnitList, out dispSortChoice, out dispSortOrder);
        m_SortLabel.text = string.Format("{0} / {1}", dispSortChoice, dispSortOrder);

        // ユニットリストのアイコン表示
        DispUnitIcon(m_UnitListPage);
    }

    /// <summary>
    /// ユニットリストのアイコン表示.
    /// </summary>
    /// <param name="page">表示ページ.</param>
    private void DispUnitIcon(int page)
    {
        // グリッドを空にする
        DestoryIcon();

        // 表示開始インデックス
        int startIndex = page * UNIT_DISP_MAX;
        // A page that starts past the end shows an empty grid, because the old icons were already
        // destroyed above.
        if (startIndex >= m_UnitList.Length)
        {
            return;
        }
        // 表示終了インデックス
        int endIndex = startIndex + UNIT_DISP_MAX;
        // The last page is clipped. With 65 units, page 2 has startIndex 60 and endIndex min(90,
        // 65) = 65, so it shows 5 icons.
        if (endIndex >= m_UnitList.Length)
        {
            endIndex = m_UnitList.Length;
        }
        // 表示数
        int dispNum = endIndex - startIndex;

        // 所持ユニット生成
        m_DispUnit.Clear();
        for (int i = startIndex; i < endIndex; ++i)
        {
            if (i >= m_UnitList.Length)
            {
                break;
            }
            m_DispUnit.Add(m_UnitList[i]);
        }
        // Icons are created only for this page. Each is added to the grid at unit scale and given
        // a collider the size of one grid cell, so a tap anywhere in the cell reaches it.
        GameObject[] unitList = UnitIcon.CreateInstance(m_DispUnit.ToArray(), m_SDUnitCamera, this.gameObject);
        foreach (GameObject unit in unitList)
        {
            m_Grid.AddChild(unit.transform);
            unit.transform.localScale = Vector3.one;
            unit.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0f);
            m_Grid.Reposition();
        }
        // The scrollbars are refreshed and the drag amount set to zero, so each page starts from
        // the beginning of the scroll view.
        m_View.UpdateScrollbars();
        m_View.SetDragAmount(0, 0, false);
        // Destroying the grid children also destroyed any markers parented to them, so the marker
        // for the current mode is redrawn.
        if (m_SelectMode == SELECT_MODE.PARTY)
        {
            // 編成中処理
            SetOrganizationiconDisp();
        }
        else if (m_SelectMode == SELECT_MODE.HELPER)
        {
            SetHelperSelectDisp(m_Helper.GetUnit());
        }
    }

    /// <summary>
    /// 破棄処理.
    /// </summary>
    private void DestoryIcon()
    {
        foreach (Transform t in m_Grid.GetChildList())
        {
            // Detaching before Destroy takes the icon out of the grid's child list at once,
            // because Destroy only takes effect at the end of the frame.
            t.parent = null;
            Destroy(t.gameObject);
        }
    }

    /// <summary>
    /// ユニットのページ送りボタン.
    /// </summary>
    public void OnUnitListNextPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        // Pages wrap: going next from the last page returns to page 0.
        m_UnitListPage++;
        if (m_UnitListPage > m_UnitListPageMax)
        {
            m_UnitListPage = 0;
        }

        DispDispUnitIcon();

        // ページラベル表示
        m_PageLabel.text = string.Format("{0}/{1}", m_UnitListPage + 1, m_UnitListPageMax + 1);
    }

    /// <summary>
    /// ユニットのページ戻しボタン.
    /// </summary>
    public void OnUnitListPrevPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        m_UnitListPage--;
        // Going back from page 0 wraps to the last page, m_UnitListPageMax.
        if (0 > m_UnitListPage)
        {
            m_UnitListPage = m_UnitListPageMax;
        }

        DispDispUnitIcon();

        // ページラベル表示
        m_PageLabel.text = string.Format("{0}/{1}", m_UnitListPage + 1, m_UnitListPageMax + 1);
    }

    /// <summary>
    /// パーティ確定処理.
    /// </summary>
    public void OnFixParty()
    {
        // Saves the shown party and, on success, makes it the current party. No failure handler is
        // passed.
        Party party = new Party() { Index = m_NowParty + 1 };
        party.AddMemberAt(1, m_LeaderMember.GetUnit());

        if (m_PartyMember2.gameObject.activeSelf)
        {
            party.AddMemberAt(2, m_PartyMember2.GetUnit());
        }
        if (m_PartyMember3.gameObject.activeSelf)
        {
            party.AddMemberAt(3, m_PartyMember3.GetUnit());
        }

        // パーティー編成API組もう.
        Server.Instance.PartyOrganize(party, (Belrador.System.API.PartyOrganizeResponse res) =>
            {
                ClientInfo.CurrentPartyIndex.Value = m_NowParty + 1;
            }, null);

    }

    /// <summary>
    /// 並び替え.
    /// </summary>
    public void OpenSortDialog()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);

        // The sort window returns the sorted list. The label and list are replaced and the display
        // resets to page 0, while m_UnitListPageMax keeps the value computed in Start.
        CommonUIMain.OpenUnitSortWindow(gameObject, m_UnitList, (sortField, sortDir, sorted) =>
            {
                m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
                m_UnitList = sorted;
                m_UnitListPage = 0;
                DispUnitIcon(m_UnitListPage);
                m_PageLabel.text = string.Format("{0}/{1}", m_UnitListPage + 1, m_UnitListPageMax + 1);
            });
    }

    /// <summary>
    /// 編成中表示
    /// </summary>
    private void SetOrganizationiconDisp()
    {
        // 編成中処理
        for (int i = 0; i < m_InsOrganizationicon.Length; i++)
        {
            // Old markers are destroyed before new ones are drawn, so each slot has at most one
            // marker.
            Destroy(m_InsOrganizationicon[i]);
        }

        // m_PartyUnits stays null until a party has been shown. Until then, no
        // markers are drawn.
        if (m_PartyUnits == null)
        {
            return;
        }

        // Each grid icon whose UnitData ID matches a filled party entry gets a marker at offset
        // (30, 38), stored at that entry's index. Only icons on the current page can be marked; a
        // member on another page gets no marker.
        BetterList<UnityEngine.Transform> grid = m_Grid.GetChildList();
        foreach (Transform unit in grid)
        {
            for(int i = 0; i < m_PartyUnits.Length; i++)
            {
                if (m_PartyUnits[i] == null)
                {
                    continue;
                }

                if (m_PartyUnits[i].ID == unit.GetComponentInChildren<UnitIcon>().UnitData.ID)
                {
                    m_InsOrganizationicon[i] = Instantiate(m_Organizationicon) as GameObject;
                    m_InsOrganizationicon[i].SetActive(true);
                    m_InsOrganizationicon[i].transform.parent = unit.transform;
                    m_InsOrganizationicon[i].transform.localPosition = new Vector3(30, 38, 0);
                    m_InsOrganizationicon[i].transform.localScale = Vector3.one;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 助っ人アイコンセット表示.
    /// </summary>
    /// <param name="unit">セットしたユニット情報.</param>
    private void SetHelperSelectDisp(Unit unit)
    {
        // Only one helper marker exists at a time. The old one is destroyed and a copy of the same
        // marker prefab is placed on the icon with the helper's ID; if the helper is not on the
        // current page, no marker is shown.
        BetterList<UnityEngine.Transform> grid = m_Grid.GetChildList();
        // 助っ人アイコン全破棄
        Destroy(m_InsHelperSelect);
        foreach (Transform u in grid)
        {
            if (unit.ID == u.GetComponentInChildren<UnitIcon>().UnitData.ID)
            {
                m_InsHelperSelect = Instantiate(m_Organizationicon) as GameObject;
                m_InsHelperSelect.SetActive(true);
                m_InsHelperSelect.transform.parent = u.transform;
                m_InsHelperSelect.transform.localPosition = new Vector3(30, 38, 0);
                m_InsHelperSelect.transform.localScale = Vector3.one;
                break;
            }
        }
    }

}
