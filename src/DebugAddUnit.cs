/*
 * Lets a debug user pick master units and grant them. Start lists every unit as a label row paired
 * with a check-mark sprite, and up to ten selection slots are shown on SelectedUnit_N labels. Rows
 * and marks are named with a four-digit index plus a suffix, and most methods find them again by
 * that name, so the index string ties a slot to its row and mark. Clicking a row toggles the unit
 * in or out of the slots, and Submit sends one request per filled slot, then clears them.
 * GetUnitListMstCode maps the user's owned units to rows so ShowMyUnit can filter the grid.
 */
using Belrador.System.API;
using UnityEngine;
using System.Linq;
using System.Collections;
using System;
using System.Collections.Generic;

public class DebugAddUnit : MonoBehaviour {

	[SerializeField]
	private UILabel m_currentUser;

	[SerializeField]
	private UILabel m_selectedUnit;

	[SerializeField]
	private UIGrid m_unitGrid;

	[SerializeField]
	private UILabel m_unitLabelTemplate;

	[SerializeField]
	private UILabel m_unitLabelTemplate2;

    [SerializeField]
    private GameObject m_unitGridObj;

	[SerializeField]
	private UIScrollView m_unitScrollView;

    [SerializeField]
    private UISprite m_checkMarkTemplate;

    /// <summary>
    /// Number of selection slots; Index also uses it as the bound below which three zeros are
    /// added.
    /// </summary>
    private const int arraySize = 10;
    /// <summary>
    /// Parallel per-slot arrays: chosen unit, its SelectedUnit_N label, whether the slot is filled,
    /// and the four-digit row index of the unit. The unit and index entries matter only while the
    /// slot's m_selectedValid entry is true.
    /// </summary>
    private MstUnit[] m_selectedUnitData = new MstUnit[arraySize];
    private UILabel[] m_selectedLabel = new UILabel[arraySize];
    private bool[] m_selectedValid = Enumerable.Repeat(false, arraySize).ToArray();
    private string[] m_selectedIndex = new string[arraySize];
    /// <summary>
    /// Length of the prefix GetIndex cuts from an object name; it matches Index's padding for
    /// indexes up to 9999.
    /// </summary>
    private const int indexDigitWidth = 4;
    /// <summary>
    /// Rows built so far in Start; it is also the next row's index and the bound of the name-lookup
    /// loops.
    /// </summary>
    private int m_mstUnitCnt = 0;
    /// <summary>
    /// Set by GetUnitListMstCode: how many units the user owns, and for each the index of its
    /// matching master row.
    /// </summary>
    private int m_myUnitSize = 0;
    private string[] m_myUnitIndex;

    /// <summary>
    /// True only until Start's first InitSelectedUnit call has run; while true, DeleteCheckMark
    /// does nothing.
    /// </summary>
    private bool m_firstInit = true;

    /// <summary>
    /// Name suffixes joined to Index: row 7 becomes '0007_1_Unit' and its mark '0007_0_CheckMark'.
    /// </summary>
    private const string unitNameLabel = "_1_Unit";
    private const string checkNameLabel = "_0_CheckMark";

    /// <summary>
    /// Row objects in creation order, so element i carries the name prefix Index(i); CompareLabel
    /// searches them.
    /// </summary>
    private List<GameObject> m_unitObj = new List<GameObject>();
    private static Action acq;
    private Action IsDest =() => {};
    //============================================================

    private void Awake() {
    }

    private IEnumerator Start() {

        // Binds the slots to their labels before the rows exist; objects SelectedUnit_0 to
        // SelectedUnit_9 must be in the scene, since the Find result is used without a null check.
        InitSelectedUnit();
        m_firstInit = false;

        DataManager.Instance.ReloadUser(user => {
            m_currentUser.text = user.Name;
        }, null);

        yield return null;

        m_unitGrid.transform.localPosition = new Vector3(-380f, 0f ,0f);

        MstUnit[] allUnit = MstUnit.FindAll();
        foreach (MstUnit mstUnit in allUnit) {
            // Rows are cloned from m_unitLabelTemplate2; m_unitLabelTemplate is only destroyed
            // below.
            GameObject unit = UnityEngine.Object.Instantiate(m_unitLabelTemplate2.gameObject) as GameObject;
            unit.name = Index(m_mstUnitCnt) + unitNameLabel;
            GameObject checkMark = UnityEngine.Object.Instantiate(m_checkMarkTemplate.gameObject) as GameObject;
            checkMark.name = Index(m_mstUnitCnt) + checkNameLabel;

            unit.GetComponent<UILabel>().text = string.Format("[{0}]{1}={2}", mstUnit.Code, mstUnit.FirstName, mstUnit.LastName);
            // A mark starts transparent; green means some slot holds the unit, clear means none
            // does.
            checkMark.GetComponent<UIWidget>().color = Color.clear;

            m_unitGrid.AddChild(checkMark.transform);
            checkMark.transform.localScale = Vector3.one;
            m_unitGrid.AddChild(unit.transform);
            unit.transform.localScale = Vector3.one;

            // Transform.Find searches direct children only, so m_unitGridObj must be the object
            // the grid parents its rows to.
            GameObject unitObj = m_unitGridObj.transform.Find(Index(m_mstUnitCnt) + unitNameLabel).gameObject;
            m_unitObj.Add(unitObj);

            // Finds this unit's row index by its text, then toggles: a green mark means deselect,
            // anything else means select into a free slot.
            EventDelegate.Set(unit.GetComponent<UIButton>().onClick, Bind(mstUnit, (MstUnit mst) => {
                    string tempStr = string.Format("[{0}]{1}={2}", mst.Code, mst.FirstName, mst.LastName);
                    string index = CompareLabel(tempStr);
                    if(index == null) {
                        Debug.Log("ERROR!!!! NOT FOUND!!!!");
                    }
                    GameObject objCheck = m_unitGridObj.transform.Find(index + checkNameLabel).gameObject;

                    if (objCheck.GetComponent<UIWidget>().color == Color.green) {
                        for (int i = 0; i < arraySize; i++) {
                            // Clears every slot whose label contains this unit's text, so copies
                            // made by DuplicateUnit go too; Substring(0,2) keeps the slot prefix,
                            // e.g. '3:' for slot 3.
                            if (m_selectedLabel[i].text.IndexOf(tempStr) != -1) {
                                m_selectedValid[i] = false;
                                m_selectedLabel[i].text = m_selectedLabel[i].text.Substring(0,2) + "************************";
                                objCheck.GetComponent<UIWidget>().color = Color.clear;
                            }
                        }
                    } else {
                        // Takes the lowest empty slot; with all ten filled, the click changes
                        // nothing.
                        for (int i = 0; i < arraySize; i++) {
                            if (!m_selectedValid[i]) {
                                m_selectedIndex[i] = index;
                                m_selectedUnitData[i] = mst;
                                m_selectedLabel[i].text = i.ToString() + ":" + tempStr;
                                m_selectedValid[i] = true;
                                Debug.Log("*** select : " + mst.Code);
                                objCheck.GetComponent<UIWidget>().color = Color.green;
                                break;
                            }
                        }
                    }
            }));

            m_mstUnitCnt++;

            yield return null;
        }

        // The templates are destroyed only after every clone has been made from them.
        UnityEngine.Object.DestroyObject(m_unitLabelTemplate.gameObject);
        UnityEngine.Object.DestroyObject(m_unitLabelTemplate2.gameObject);
        UnityEngine.Object.DestroyObject(m_checkMarkTemplate.gameObject);

        // Runs after the rows exist, because mapping owned units to rows searches m_unitObj.
        GetUnitListMstCode();
        m_unitGrid.Reposition();
        //スクロールビューの下をOとする
        m_unitScrollView.SetDragAmount(0f, 0f, false);
    }

    private void Update() {

    }

    public void Submit() {
        // tempValid ends true if at least one slot is filled.
        bool tempValid = false;
        for (int i = 0; i < arraySize; i++) {
            tempValid = (m_selectedValid[i])? true: tempValid;
        }
        if (!tempValid) {
            ErrorDialog.OpenErrorDialog(gameObject, "error", "付与するユニットを選択してください" ,IsDest);
            return;
        }

        // Sends one request per filled slot, so a unit held in two slots is granted twice. Each
        // callback uses its own copied code and name, so clearing the slots right after the loop
        // does not change what it reports.
        for (int i = 0; i < arraySize; i++) {
            if (m_selectedValid[i]) {
                // API実行
                string unitCode = m_selectedUnitData[i].Code;
                string unitName = string.Format("{0}={1}", m_selectedUnitData[i].FirstName, m_selectedUnitData[i].LastName);
                Server.Instance.DebugAddUnits(unitCode, (DebugAddUnitsResponse res) => {
                        Debug.Log("res: " + res);

                        ErrorDialog.OpenErrorDialog(gameObject, "処理完了", string.Format("ユニット'[{0}]{1}'を付与しました。", unitCode, unitName), IsDest);

                        // Each success refetches the owned-unit list so ShowMyUnit can include the
                        // new unit.
                        GetUnitListMstCode();
                    });
            }
        }
        InitSelectedUnit();

    }

    /// <summary>
    /// Binds each slot to its label, resets the text to the slot number and asterisks, and clears
    /// the mark of each filled slot before marking it empty.
    /// </summary>
    private void InitSelectedUnit() {
        for (int i = 0; i < arraySize; i++) {
            m_selectedLabel[i] = GameObject.Find("SelectedUnit_" + i.ToString()).GetComponent<UILabel>();
            m_selectedLabel[i].text = i.ToString() + ":************************";
            if (m_selectedValid[i]) {
                DeleteCheckMark(i);
            }
            m_selectedValid[i] = false;
        }
        for (int i = 0; i < arraySize; i++) {
            Debug.Log(i + ":" + m_selectedValid[i]);
        }
    }

    /// <summary>
    /// Empties the first filled slot whose label equals str exactly. The mark stays green if
    /// another filled slot holds the same row index, so a duplicated unit remains checked.
    /// </summary>
    public void DeleteSelectedUnit(string str) { 
        for (int i = 0; i < arraySize; i++) {
            if (m_selectedLabel[i].text == str && m_selectedValid[i]) {
                bool duplicate = false;
                for (int j = 0; j < arraySize; j++) {
                    if (i != j) {
                        if (m_selectedIndex[i] == m_selectedIndex[j] && m_selectedValid[j]) {
                            duplicate = true;
                            break;
                        }
                    }
                }
                m_selectedValid[i] = false;
                m_selectedLabel[i].text = m_selectedLabel[i].text.Substring(0,2) + "************************";
                if (!duplicate) {
                    DeleteCheckMark(i);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Clears the mark of the row recorded for the given slot, except while m_firstInit is true.
    /// </summary>
    private void DeleteCheckMark(int index) {
        //ShowAll後にGetUnitListMstCodeの処理の際にチェックを外したくないため
        if (!m_firstInit) {
            Debug.Log("Index:" + index);
            GameObject objCheck = m_unitGridObj.transform.Find(m_selectedIndex[index] + checkNameLabel).gameObject;
            objCheck.GetComponent<UIWidget>().color = Color.clear;
        }
    }

    /// <summary>
    /// Copies the first filled slot whose label equals str into the lowest empty slot; if none is
    /// empty, nothing changes, and the row's mark is left as it is.
    /// </summary>
    public void DuplicateUnit(string str) {
        for (int i = 0; i < arraySize; i++) {
            //同じ文字列だったら
            if (m_selectedLabel[i].text == str && m_selectedValid[i]) {
                Debug.Log("str");
                Debug.Log(str);
                int j = 0;
                while (j < arraySize) {
                    //対象が無効でなければ続ける
                    Debug.Log("valid[" + j + "]:" + m_selectedValid[j]);
                    if (!m_selectedValid[j]) {
                        Debug.Log("j in");
                        m_selectedUnitData[j] = m_selectedUnitData[i];
                        // Keeps the target slot's prefix: copying '2:[text]' into slot 5 gives
                        // '5:[text]'.
                        m_selectedLabel[j].text = m_selectedLabel[j].text.Substring(0,2) + m_selectedLabel[i].text.Substring(2);
                        m_selectedIndex[j] = m_selectedIndex[i];
                        m_selectedValid[j] = true;
                        break;
                    }
                    j++;
                }
                Debug.Log("j end");
                break;
            }
        }
    }

	/// <summary>
	/// Reactivates every row and mark by name, then lays out the grid again and resets the scroll
	/// view's drag amount to zero.
	/// </summary>
	public void ShowAll() {
        for (int i = 0; i < m_mstUnitCnt; i++) {
            GameObject obj = m_unitGridObj.transform.Find(Index(i) + unitNameLabel).gameObject;
            GameObject check = m_unitGridObj.transform.Find(Index(i) + checkNameLabel).gameObject;
            obj.SetActive(true);
            check.SetActive(true);
        }
        Reposition();
    }

    /// <summary>
    /// Hides everything, then shows only the rows held by a filled slot.
    /// </summary>
    public void ShowSelected() {
        AllInactive();
        for (int i = 0; i < arraySize; i++) {
            if (m_selectedValid[i]) {
                GameObject obj = m_unitGridObj.transform.Find(m_selectedIndex[i] + unitNameLabel).gameObject;
                GameObject check = m_unitGridObj.transform.Find(m_selectedIndex[i] + checkNameLabel).gameObject;
                obj.SetActive(true);
                check.SetActive(true);
            }
        }
        Reposition();
    }

    /// <summary>
    /// Relies on m_myUnitSize and m_myUnitIndex from GetUnitListMstCode; before its response
    /// arrives the size is zero, so the grid is simply emptied.
    /// </summary>
    public void ShowMyUnit() {
        AllInactive();
        for (int i = 0; i < m_myUnitSize; i++) {
            GameObject obj = m_unitGridObj.transform.Find(m_myUnitIndex[i] + unitNameLabel).gameObject;
            GameObject check = m_unitGridObj.transform.Find(m_myUnitIndex[i] + checkNameLabel).gameObject;
            obj.SetActive(true);
            check.SetActive(true);
        }
        Reposition();
    }

    private void AllInactive() {
        for (int i = 0; i < m_mstUnitCnt; i++) {
            GameObject obj = m_unitGridObj.transform.Find(Index(i) + unitNameLabel).gameObject;
            GameObject check = m_unitGridObj.transform.Find(Index(i) + checkNameLabel).gameObject;
            obj.SetActive(false);
            check.SetActive(false);
        }
    }

    /// <summary>
    /// Requests the unit list, then in the callback reads the list from the cached response file in
    /// temporaryCachePath rather than from res.
    /// </summary>
    public void GetUnitListMstCode() {
        Server.Instance.UnitList(delegate(UnitListResponse res) {
            UnitListResponse lists;
            MstUnit[] mstUnitList;

            GameObject gridObj = GameObject.Find("MyUnitGrid");
            lists = DebugAPI.ReadAPIFileData<UnitListResponse>(UnityEngine.Application.temporaryCachePath + "/response_api_units_list.mpac.bin");
            m_myUnitSize = lists.Data.UnitList.Length;
            mstUnitList = new MstUnit[m_myUnitSize];
            // Array.Resize keeps existing entries and sets the length to the owned count.
            Array.Resize(ref m_myUnitIndex, m_myUnitSize);
            for (int i = 0; i < m_myUnitSize; i++) {
                mstUnitList[i] = lists.Data.UnitList[i].MstUnit;
                // Owned-unit labels are looked up by name and created only when missing, so
                // repeated calls reuse them.
                GameObject obj2 = GameObject.Find(Index(i) + "_MyUnitLabel");
                if (obj2 == null) {
                    DebugAPI.InstantiateWithName("MyUnitLabel", Index(i) + "_MyUnitLabel");
                    obj2 = GameObject.Find(Index(i) + "_MyUnitLabel");
                }
                obj2.transform.parent = gridObj.transform;
                obj2.transform.localPosition = Vector3.zero;
                obj2.transform.localScale = Vector3.one;
                UILabel label = obj2.GetComponent<UILabel>();
                // For example, '0000:[code]first=last' contains the row text '[code]first=last',
                // which lets CompareLabel find its row.
                label.text = string.Format("{0}:[{1}]{2}={3}", new object[] { Index(i), mstUnitList[i].Code, mstUnitList[i].FirstName, mstUnitList[i].LastName });
                string index = CompareLabel(label);
                if (index != null) {
                    m_myUnitIndex[i] = index;
                }
                else {
                    Debug.Log("ERROR!!!! NOT FOUND!!!!");
                }
            }
            UIGrid component = gridObj.GetComponent<UIGrid>();
            UIScrollView scrollObj = GameObject.Find("MyUnit").GetComponent<UIScrollView>();
            this.Reposition(ref component, ref scrollObj);
        }, null);
    }

    /// <summary>
    /// Each overload returns the four-character prefix of the first row, in creation order, whose
    /// text occurs inside the source text, or null if none does. Because this is a substring test,
    /// it can match a row whose text is only part of the source.
    /// </summary>
    private string CompareLabel(UILabel[] sourceLabel ,int pos) {
        for (int i = 0; i < m_mstUnitCnt; i++) {
            //対象一覧のラベル文字列
            UILabel destLabel = m_unitObj[i].GetComponent<UILabel>();
            //もし現在のポジションが対象の文字列を含んでいたら
            if (sourceLabel[pos].text.IndexOf(destLabel.text) != -1) {
                //現在の配置状況オブジェクトの0000_1_Unitの0000の前4文字を返す(番号の取得)
                return GetIndex(m_unitObj[i].name);
            }
        }
        return null;
    }
    /// <summary>
    /// Same search over a label's text.
    /// </summary>
    private string CompareLabel(UILabel sourceLabel) {
        for (int i = 0; i < m_mstUnitCnt; i++) {
            //対象一覧のラベル文字列
            UILabel destLabel = m_unitObj[i].GetComponent<UILabel>();
            //もし現在のポジションが対象の文字列を含んでいたら
            if (sourceLabel.text.IndexOf(destLabel.text) != -1) {
                //現在の配置状況オブジェクトの0000_1_Unitの0000の前4文字を返す(番号の取得)
                return GetIndex(m_unitObj[i].name);
            }
        }
        return null;
    }
    /// <summary>
    /// Same search over a plain string, as used by the row click handler.
    /// </summary>
    private string CompareLabel(string sourceLabel) {
        for (int i = 0; i < m_mstUnitCnt; i++) {
            //対象一覧のラベル文字列
            UILabel destLabel = m_unitObj[i].GetComponent<UILabel>();
            //もし現在のポジションが対象の文字列を含んでいたら
            if (sourceLabel.IndexOf(destLabel.text) != -1) {
                //現在の配置状況オブジェクトの0000_1_Unitの0000の前4文字を返す(番号の取得)
                return GetIndex(m_unitObj[i].name);
            }
        }
        return null;
    }

    private void Reposition() {
		m_unitGrid.Reposition();
		//スクロールビューの下をOとする
		m_unitScrollView.SetDragAmount(0f, 0f, false);
    }

    private void Reposition(ref UIGrid g, ref UIScrollView v) {
        //Unit一覧 リポジション
        g.Reposition();
        //スクロールビューの下をOとする
        v.SetDragAmount(0f, 0f, false);
    }

    /// <summary>
    /// Pads to four digits: 7 gives '0007', 42 gives '0042', 123 gives '0123'; from 10000 up, the
    /// result is longer than the four characters GetIndex keeps.
    /// </summary>
    private string Index(int index) {
        string str = (index < arraySize) ? "000" + index.ToString() :
            (index < 100)? "00" + index.ToString():
            (index < 1000)?  "0" + index.ToString(): index.ToString();
        return str;
    }

    /// <summary>
    /// Takes the index prefix of a name, e.g. '0007_1_Unit' gives '0007'.
    /// </summary>
    private string GetIndex(string name) {
        return name.Substring(0, indexDigitWidth);
    }

	public void Back() {
		SysLoad.SceneLoad("OtherFeaturesMenu");
	}

	/// <summary>
	/// Returns a callback that calls lambda with the param value fixed at the time Bind was called.
	/// </summary>
	private EventDelegate.Callback Bind<T>(T param, Action<T> lambda) {
		return ()=> lambda(param);
	}
}
