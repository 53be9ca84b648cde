/*
 * Lets the player choose up to ten material units to feed into the scene's BaseUnit and sends the
 * enhancement to the server. StateInitialize waits for the tutorial controller, fetches units and
 * parties, keeps only units that are in no party, unprotected, not the reinforcement unit and not
 * the base, then sorts and pages them 25 at a time. Selections live in two parallel ten-slot
 * arrays, one of units and one of marker objects placed on their icons, and every change refreshes
 * the experience and gold preview. Confirming asks yes or no, sends the selected IDs, plays the
 * result screen, then reloads the user and rebuilds the panel around the updated base unit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Belrador.System.API;

/// <summary>
/// 強化用選択クラス
/// </summary>
public class MemberStrangeSelect : MonoBehaviour
{
    /* --- Inspector --------------------------------*/
    [SerializeField] MemberStrange m_MemberStrange; // 団員強化シーン
    [SerializeField] GameObject m_CharaFlame;       // バストアップ画像配置

    [SerializeField] private UILabel m_BaseUnitLv;          // 団員Lvラベル
    [SerializeField] private UILabel m_BaseUnitHp;          // 団員Hpラベル
    [SerializeField] private UILabel m_BaseUnitAttack;      // 団員攻撃力ラベル
    [SerializeField] private UILabel m_BaseUnitNextLv;      // 団員次Lvまでの経験値ラベル
    [SerializeField] private UILabel m_BaseUnitSkillLv;     // 団員スキルラベル
    [SerializeField] private UILabel m_BaseUnitRebirthLv;   // 団員生まれ変わり回数ラベル
    [SerializeField] private UISprite m_ExpBar;             // 経験値バー
    
    [SerializeField] private UILabel m_ExpLabel;            // 現在入力されている経験値量
    [SerializeField] private UILabel m_GoldLabel;           // 現在入力されている必要金額
    [SerializeField] GameObject m_SelectionObj;             // ユニットにつける選択オブジェクト
    [SerializeField] UIGrid m_Grid;                         // ユニット表示グリッド
    [SerializeField] private UIScrollView m_View;           // ScrollView用
    [SerializeField] private UILabel m_UnitListMax;         // ユニット最大数
    [SerializeField] private UILabel m_PageLabel;           // ページラベル

    [SerializeField] private UILabel m_SelectNumber;        // 選択数表示ラベル

    [SerializeField] private UILabel m_SortLabel;           // ソート種別ラベル
    [SerializeField] private GameObject m_LeftArrow;        // ユニット一覧左矢印
    [SerializeField] private GameObject m_RightArrow;       // ユニット一覧右矢印

    [SerializeField] private UIButton m_MemberButton;       // 団員ボタン

    private List<Unit> m_DispUnit = new List<Unit>();       // 表示しているユニット一覧
    private List<Unit> m_UnitList = new List<Unit>();       // 所持しているユニット一覧
    /// <summary>
    /// Slot i here pairs with the marker in the same slot of m_InstnceObj; empty slots are null and
    /// can sit anywhere, since removal frees a slot in the middle.
    /// </summary>
    private Unit[] m_SelectUnit = new Unit[10];             // 選択したユニット
    private GameObject[] m_InstnceObj = new GameObject[10]; // 選択したオブジェクト

    private const int UNIT_DISP_MAX = 25;                   // 1ページに表示するユニット数
    private const int SELECT_MAX = 10;                      // 一度に選択できる数

    private int m_Page;                                     // 現在のユニット一覧ページ
    private int m_PageMax;                                  // ユニット一覧の最大ページ

    private GameObject m_BaseIconObj;                        // ベースのユニット
    /// <summary>
    /// Count of filled slots, shown as "n/10" in m_SelectNumber.
    /// </summary>
    private int m_Select;                                   // 選択した数

    private int m_currentSortField;
    private int m_currentSortDir;

    TutorialPhaseController m_tutorialPhaseCtl;

    private bool m_init; // 初期化実行フラグ

    void Awake()
    {
    }

    /// <summary>
    /// Called from the base-selection panel; the list loading happens inside the
    /// tutorial-controller callback, while the base icon and the reset labels at the end are set
    /// right away.
    /// </summary>
    public void StateInitialize()
    {
        DestoryIcon();

        TutorialPhaseController.GetInstanceAsync (this, new System.Action<TutorialPhaseController> ((ctl) => {
            m_tutorialPhaseCtl = ctl;
            m_tutorialPhaseCtl.OverrideEvent<MemberStrangeSelect> (this, m_MemberButton);
            m_init = true;

            // Hidden on every initialization and shown again only when the filtered list needs
            // more than one page.
            m_LeftArrow.SetActive(false);
            m_RightArrow.SetActive(false);

            DataManager.Instance.GetUnitsWithWeaponList(
                (unitList) =>
                {
                    //余りそうなユニットの選択
                    m_UnitList.Clear();

                    DataManager.Instance.GetPartyList ((parties) => {

                        //ユニットの選別開始
                        bool flag;
                        // A unit is excluded as soon as its ID matches any non-null member of any
                        // party; the inner and outer breaks stop at that first match.
                        for (int i = 0; i < unitList.Length; i++)
                        {
                            flag = false;
                            // パーティ一覧
                            for (int k = 0; k < parties.Length; ++k) 
                            {
                                List<Unit> currentMembers = parties [k].GetMember ();
                                // 該当のユニットが編成に入っている
                                foreach (Unit member in currentMembers) 
                                {
                                    if (member == null) {
                                        continue;
                                    }
                                    if (unitList [i].ID == member.ID) {
                                        flag = true;
                                        break;
                                    }
                                }
                                if (flag) {
                                    break;
                                }
                            }
                            // Units that are protected, set as the user's reinforcement unit or
                            // equal to the base unit are also kept off the material list.
                            if(!flag &&
                                !unitList[i].IsProtected &&
                                unitList[i].ID != DataManager.Instance.User.ReinforcementUnitId && 
                                unitList[i].ID != m_MemberStrange.BaseUnit.ID)
                            {
                                m_UnitList.Add (unitList [i]);
                            }
                        }

                        m_UnitListMax.text = string.Format("{0}", m_UnitList.Count); // ユニット数表示

                        m_Page = 0;
                        // With 25 per page, 26 units gives (25)/25 = 1, so two pages; 25 units
                        // gives one page; an empty list gives (-1)/25 = 0.
                        m_PageMax = (m_UnitList.Count-1) / UNIT_DISP_MAX;
                        m_PageLabel.text = string.Format("{0}/{1}", m_Page+1, m_PageMax+1);
                        if (0 < m_PageMax) {
                            m_LeftArrow.SetActive(true);
                            m_RightArrow.SetActive(true);
                        }
                        DispUnitIcon();

                    }, () => {
                        //リダイレクト トップ
                        CommonUIMain.GotoNextScene("Home", false);
                    });

                }, 
                () =>
                {
                //リダイレクト トップ
                CommonUIMain.GotoNextScene("Home", false);
                });
        }));

        // These run immediately, before the unit list arrives, so the base unit's panel is filled
        // first.
        DispSelectUnitIcon();
        m_Select = 0;
        m_ExpLabel.text = "0";
        m_GoldLabel.text = "0";
    }
    
    /// <summary>
    /// ユニットアイコンの表示
    /// <summary>
    private void DispSelectUnitIcon()
    {
        Destroy(m_BaseIconObj);

        // The base icon is placed under m_CharaFlame at a fixed local position rather than in the
        // grid, so DestoryIcon does not remove it.
        GameObject go = UnitIcon.CreateInstance (m_MemberStrange.BaseUnit, null, gameObject);
        go.transform.parent = m_CharaFlame.transform;
        go.transform.localPosition = new Vector3 (-144, 15, 0);
        go.transform.localScale = Vector3.one;
        m_BaseIconObj = go;

        m_BaseUnitLv.text = string.Format("{0}/{1}", m_MemberStrange.BaseUnit.Parameter.Level, m_MemberStrange.BaseUnit.LevelMax);
        m_BaseUnitHp.text = m_MemberStrange.BaseUnit.Parameter.MaxHitPoint.ToString();
        m_BaseUnitAttack.text = m_MemberStrange.BaseUnit.Parameter.Attack.ToString();
        m_BaseUnitRebirthLv.text = m_MemberStrange.BaseUnit.ExtLevelCount.ToString();
        // At or above LevelMax the remaining experience shows 0; otherwise it is NextTotalExp
        // minus CurrentExp truncated to int, e.g. 1500 − 1200 = 300.
        if (m_MemberStrange.BaseUnit.Level >= m_MemberStrange.BaseUnit.LevelMax)
        {
            m_BaseUnitNextLv.text = "0";
        }
        else
        {
            int nextLv = (int)(m_MemberStrange.BaseUnit.GetLevelCalc().NextTotalExp - m_MemberStrange.BaseUnit.GetLevelCalc().CurrentExp);
            m_BaseUnitNextLv.text = nextLv.ToString();
        }
        string skillID = m_MemberStrange.BaseUnit.EntrySkill.GetEntrySkill(5);    //アクティブスキルのみ
        Skill skill = BattleData.GetSkillData(skillID);
        m_BaseUnitSkillLv.text = string.Format("{0}", skill.Level);
        m_ExpBar.fillAmount = m_MemberStrange.BaseUnit.GetLevelCalc().ExpRatio;
    }

    public void ReturnBaseSelect()
    {
        // The markers are children of grid icons, so destroying those icons removes them; the
        // slots here only drop their references.
        Destroy(m_BaseIconObj);
        DestoryIcon();
        m_Select = 0;
        for (int i=0; i<SELECT_MAX; i++)
        {
            m_SelectUnit[i] = null;
            m_InstnceObj[i] = null;
        }
    }

    // 保持しているオブジェクトをすべてクリアする
    public void OnSelectClear()
    {
        // Runs before the markers are destroyed because each icon is reached through its marker's
        // parents.
        for (int i = 0; i < SELECT_MAX; ++i) {
            if (null == m_InstnceObj [i]) {
                continue;
            }
            m_InstnceObj [i].GetComponentInParent<UnitIcon> ().LockButtonDisp = true;
        }
        m_Select = 0;
        for (int i = 0; i < SELECT_MAX; i++)
        {
            m_SelectUnit[i] = null;
            Destroy(m_InstnceObj[i]);
        }
        m_SelectNumber.text = string.Format ("{0}/{1}", m_Select, SELECT_MAX);
    }

    /// <summary>
    /// ユニットアイコンの表示ページ作成
    /// <summary>
    private void DispUnitIcon()
    {
        // ソート
        string sortField, sortDir;
        // The sorted array is copied back into the list so paging slices the sorted order.
        Unit[] sortedList = CommonUIMain.SortUnitsByCurrentSetting(m_UnitList.ToArray(), out sortField, out sortDir);
        m_UnitList.Clear();
        foreach (var u in sortedList) {
            m_UnitList.Add(u);
        }
        m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);

        // ユニット一覧アイコン表示
        DispUnitIcon(m_Page);
    }

    /// <summary>
    /// ユニットアイコンの表示
    /// <summary>
    private void DispUnitIcon(int page)
    {
        DestoryIcon();

        // Page 1 covers indices 25 up to 49, with the end clamped to the list length.
        int target = page * UNIT_DISP_MAX;  //表示開始ユニットの決定

        if (target >= m_UnitList.Count)
        {
            return;
        }

        int end = target + UNIT_DISP_MAX;    //表示終了ユニットの決定
        if (end >= m_UnitList.Count)
        {
            end = m_UnitList.Count;
        }
        int num = end - target;             //表示数

        m_DispUnit.Clear();

        //ページングユニット格納
        for (int i = target; i < end; i++)
        {
            if (i>=m_UnitList.Count)
            {
                break;
            }

            m_DispUnit.Add(m_UnitList[i]);
        }

        GameObject[] ins = UnitIcon.CreateInstance(m_DispUnit.ToArray(), null, gameObject);

        // ボタンイベント、親設定
        foreach (var go in ins)
        {
            m_Grid.AddChild(go.transform);
            go.transform.localScale = Vector3.one;
            go.GetComponent<BoxCollider> ().size = new Vector3 (m_Grid.cellWidth, m_Grid.cellHeight, 0);

            m_Grid.Reposition ();
        }

        // Markers on the old page were destroyed with its icons, so a new marker is placed on
        // every selected unit that appears on this page; selections on other pages keep their slot
        // without a visible marker.
        for (int i = 0; i < SELECT_MAX; i++)
        {
            if (m_SelectUnit[i] == null)
            {
                continue;
            }
            //インスタンス済みユニットの復帰
            for (int j = 0; j < ins.Length; j++)
            {
                if (m_SelectUnit[i].ID == ins[j].GetComponent<UnitIcon>().UnitData.ID)
                {
                    m_InstnceObj[i] = Instantiate(m_SelectionObj) as GameObject;
                    m_InstnceObj[i].SetActive(true);
                    m_InstnceObj[i].transform.parent = ins[j].transform;
                    m_InstnceObj[i].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                    m_InstnceObj[i].transform.localScale = Vector3.one;
                    break;
                }
            }
        }

        m_View.UpdateScrollbars ();
        m_View.SetDragAmount (0, 0, false);
    }

    /// <summary>
    /// ユニットアイコン破棄
    /// 指定オブジェクトの子オブジェクトを自動破棄を行う
    /// <summary>
    private void DestoryIcon()
    {
        foreach (Transform child in m_Grid.GetChildList())
        {
            // Detached first because Destroy takes effect only at the end of the frame, and the
            // grid must not keep listing the old icons while new ones are added.
            child.parent = null;
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// 処理：ユニット一覧のページ切替 (次へ)
    /// </summary>
    public void OnUnitListNextPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        
        m_Page++;
        // Wraps around; selections survive the page change because the slot arrays are kept and
        // markers are restored on redraw.
        if (m_Page > m_PageMax)
        {
            m_Page = 0;
        }

        DispUnitIcon();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page+1, m_PageMax+1);
    }

    /// <summary>
    /// 処理：ユニット一覧のページ切替 (前へ)
    /// </summary>
    public void OnUnitListPrevPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        
        m_Page--;
        if (0 > m_Page)
        {
            m_Page = m_PageMax;
        }

        DispUnitIcon();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page+1, m_PageMax+1);
    }

    /// <summary>
    /// callback: ユニットアイコン解放
    /// </summary>
    private void OnIconPressRelease(GameObject obj)
    {
        if (!m_init) {
            return;
        }

        // A press on the base unit's icon does nothing.
        if (m_MemberStrange.BaseUnit.ID == obj.GetComponent<UnitIcon>().UnitData.ID)
        {
            //ベースユニット選択時は選択不可
            return;
        }

        UnitIcon ico = obj.GetComponent<UnitIcon>();

        if (ico.UnitData.IsProtected)
        {
            //ロック中は選択不可
            CommonUIMain.Instance.HideCommonUI(true, true, true, true);
            // The common UI is hidden behind the error dialog and shown again when it is closed.
            OkDialog.Open(gameObject, "エラー", "保護されている団員は選択出来ません。", () => {
                CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
            });

            return;
        }

        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        // Pressing an already selected unit deselects it: its slot is emptied, its marker
        // destroyed, the count and preview updated.
        for (int i = 0; i < SELECT_MAX; i++)
        {
            if (m_SelectUnit[i] == null)
            {
                continue;
            }
            if (m_SelectUnit[i].ID == ico.UnitData.ID)
            {
                m_SelectUnit[i] = null;
                Destroy(m_InstnceObj[i]);
                m_Select--;
                m_SelectNumber.text = string.Format ("{0}/{1}", m_Select, SELECT_MAX);
                SetExpToGold();
                ico.LockButtonDisp = true;
                return;
            }
        }
        //未選択時
        m_Select++;
        if (m_Select > SELECT_MAX)
        {
            m_Select = SELECT_MAX;
            return;
        }

        m_SelectNumber.text = string.Format ("{0}/{1}", m_Select, SELECT_MAX);

        // Fills the first empty slot, so a slot freed in the middle is reused before later ones.
        for (int i = 0; i < SELECT_MAX; i++)
        {
            if (m_SelectUnit[i] == null)
            {
                ico.LockButtonDisp = false;
                m_SelectUnit[i] = ico.UnitData;
                m_InstnceObj[i] = Instantiate(m_SelectionObj) as GameObject;
                m_InstnceObj[i].SetActive(true);
                m_InstnceObj[i].transform.parent = obj.transform;
                m_InstnceObj[i].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                m_InstnceObj[i].transform.localScale = Vector3.one;
                SetExpToGold();

                if (m_tutorialPhaseCtl.IsShown) {
                    m_tutorialPhaseCtl.ShowNextStep (false);
                }

                break;
            }
        }
    }
    
    public void OnFixPress()
    {
        // With nothing selected a different sound plays and no dialog opens.
        if (0 == m_Select)
        {
            SoundManager.Instance.PlaySE(SoundManager.SE_16);
            return;
        }

        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        // Hidden while the dialog is open; both answers lead back to showing it, the No path
        // directly and the Yes path after the server responds.
        CommonUIMain.Instance.HideCommonUI(true, true, true, true);

        YesNoDialog.Open(gameObject, "確認", string.Format("{0}の\n強化をします。", m_MemberStrange.BaseUnit.GetName()),
            () => {
                // Yesを押した時の処理
                OnDialogYesButton();
            },
            () => {
                // Noを押した時の処理
                OnDialogNoButton();
            });
    }

    private void OnDialogYesButton 
        
        ()
    {
        // Two passes over the slots: the first counts non-null units with an ID above 0, the
        // second copies those IDs in slot order, so slots [12, empty, 7] give {12, 7}.
        int[] units;  //選択したユニット確定分格納

          int len=0;            //配列の長さ
        foreach(var obj in m_SelectUnit)
        {
            if (null == obj)
            {
                continue;
            }

              if (0 < obj.ID)
            {
                  len++;
              }
          }

          //ユニットID格納
        units = new int[len];
          len=0;
        foreach(var obj in m_SelectUnit)
        {
            if(null == obj || obj.ID <= 0)
            {
                continue;
            }

              units[len] = obj.ID;
              len++;
          }

        
        // 非アクティブにする
        m_MemberStrange.gameObject.SetActive(false);

        // サーバー送信
        Server.Instance.UnitEnhanceWithUnits(m_MemberStrange.BaseUnit.ID, units,
            (args) =>
            {
                // On success the result prefab is loaded from Resources and shown with the
                // pre-update base unit and the server response.
                Debug.Log(args);

                UnityEngine.Object prefab = Resources.Load("UI/Party/StrangePowerUp");
                GameObject powerup = Instantiate(prefab) as GameObject;
                
                if (m_tutorialPhaseCtl.IsShown) {
                    m_tutorialPhaseCtl.ShowNextPhase (null, true, false);
                    m_tutorialPhaseCtl.OverrideEvent<MemberStrangeSelect> (this, null);
                }


                powerup.GetComponent<StrangePowerUp>().SetData(m_MemberStrange.BaseUnit, args, () => {
                    if (m_tutorialPhaseCtl.IsShown) {
                        // Re-shows the tutorial's current step if the tutorial is active.
                        m_tutorialPhaseCtl.ShowCurrentStep(1f);
                    }
                }, () => 
                {
                    // Runs after the user status reload; the scene object is made active again
                    // only at this point.
                    CommonUIMain.Instance.ReloadUserStatus((User user) => {
                    m_MemberStrange.gameObject.SetActive(true);
                    
                    // The unit built from the response replaces BaseUnit, and the weapon from the
                    // previous BaseUnit object is put back on it.
                    Weapon nowWeapon = m_MemberStrange.BaseUnit.Weapon;            //現在の武器情報を保存
                    m_MemberStrange.BaseUnit = args.Data.Unit.ToUnit();
                    m_MemberStrange.BaseUnit.Weapon = nowWeapon;                                   //武器情報を引き継ぐ


                    m_BaseUnitLv.text = string.Format("{0}/{1}", m_MemberStrange.BaseUnit.Parameter.Level, m_MemberStrange.BaseUnit.LevelMax);
                    m_BaseUnitHp.text = m_MemberStrange.BaseUnit.Parameter.MaxHitPoint.ToString();
                    m_BaseUnitAttack.text = m_MemberStrange.BaseUnit.Parameter.Attack.ToString();
                    m_BaseUnitRebirthLv.text = m_MemberStrange.BaseUnit.ExtLevelCount.ToString();
                    if (m_MemberStrange.BaseUnit.Level >= m_MemberStrange.BaseUnit.LevelMax)
                    {
                        m_BaseUnitNextLv.text = "0";
                    }
                    else
                    {
                        int nextLv = (int)(m_MemberStrange.BaseUnit.GetLevelCalc().NextTotalExp - m_MemberStrange.BaseUnit.GetLevelCalc().CurrentExp);
                        m_BaseUnitNextLv.text = nextLv.ToString();
                    }

                    string skillID = m_MemberStrange.BaseUnit.EntrySkill.GetEntrySkill(5);    //アクティブスキルのみ
                    Skill skill = BattleData.GetSkillData(skillID);
                    m_BaseUnitSkillLv.text = string.Format("{0}", skill.Level);
                    m_ExpBar.fillAmount = m_MemberStrange.BaseUnit.GetLevelCalc().ExpRatio;
                    
                    //ベースユニットアイコン復活
                    DestoryIcon();
                    OnSelectClear();

                    StateInitialize();

                    CommonUIMain.Instance.ShowCommonUI(true, true, true, false);

                    if (m_tutorialPhaseCtl.IsShown) {
                        m_tutorialPhaseCtl.ShowNextStep (false);
                    }
                }, false);
                });
            },
            () =>
            {
                // On failure the scene is reactivated and the common UI shown without changing any
                // selection.
                m_MemberStrange.gameObject.SetActive(true);
                CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
            });

        // Runs right after the request is issued, without waiting for the response.
        if (m_tutorialPhaseCtl.IsShown) {
            m_tutorialPhaseCtl.HideCurrentStep ();
        }
    }

    private void OnDialogNoButton()
    {
        CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
    }
    
    /// <summary>
    /// ユニット一覧ソート
    /// <summary>
    public void OpenSortDialog()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        
        // The dialog gets an array copy, and its sorted result replaces the list.
        CommonUIMain.OpenUnitSortWindow (gameObject, m_UnitList.ToArray(), (sortField, sortDir, sorted) => {
            m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir); // 表示ソート名
            m_UnitList.Clear();
            for (int i = 0; i < sorted.Length; ++i) {
                m_UnitList.Add(sorted[i]);
            }

            // 現在のソート設定にあわせて表示ユニットを設定し直す
            OnSelectClear();
            m_Page = 0;
            DispUnitIcon(m_Page);
            m_PageLabel.text = string.Format("{0}/{1}", m_Page+1, m_PageMax+1);
        });
    }

    /// <summary>
    /// Counts the non-null slots, copies them into a compact array in slot order and lets
    /// EnhanceCalc compute the experience given and gold spent; with no selection both labels read
    /// 0 and EnhanceCalc is not built.
    /// </summary>
    private void SetExpToGold()
    {
        int num=0;                          // 選択した数

        foreach(var obj in m_SelectUnit)
        {
            if (null != obj)
            {
                num++;
            }
        }

        if (0 == num)
        {
            m_ExpLabel.text = "0";
            m_GoldLabel.text = "0";
            return;
        }

        Unit[] units = new Unit[num];       // 選択したユニット

        num = 0;
        foreach (var obj in m_SelectUnit)
        {
            if (null != obj)
            {
                units[num] = obj;
                num++;
            }
        }

        EnhanceCalc enhanc = new EnhanceCalc(m_MemberStrange.BaseUnit, units);

        m_ExpLabel.text = enhanc.GivenExp.ToString();
        m_GoldLabel.text = enhanc.SpendGold.ToString();
    }
}
