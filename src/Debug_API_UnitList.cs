/*
 * Shows the unit list one page per unit. Each unit gets a property table, a face icon and a
 * character model. Start looks up fixed scene objects by name and requests the list. The reply is
 * ignored in favour of the response file cached on disk, which supplies the units for the icons,
 * models and table. Every unit's objects are built at once, with only index 0 left active. The
 * left and right buttons then hide the current page's three objects and show the neighbouring
 * page's, wrapping at both ends.
 */
using UnityEngine;
using System;
using Belrador.System.API;
using System.Reflection;
using Belrador.System.API.Common;

public class Debug_API_UnitList : MonoBehaviour
{

    /// <summary>
    /// These labels show the 1-based current page and the total unit count.
    /// </summary>
    UILabel m_current;
    UILabel m_max;

    UnitListResponse m_uListRes;
    UnitInfo[] m_unitData;

    /// <summary>
    /// Set from the cached response; it is used as the page count and the upper bound for wrapping.
    /// </summary>
    int m_unitListSize = 0;
    /// <summary>
    /// A 0-based index into m_unitData; it names the active UnitTable_, SD_Unit_ and CharacterIcon_
    /// objects.
    /// </summary>
    int m_currentPage = 0;

    GameObject m_uiRoot;
    GameObject m_scrollView;

    void Start()
    {
        // GameObject.Find only returns active objects, so these named objects must be active in
        // the scene when Start runs.
        m_current = GameObject.Find("Current").GetComponent<UILabel>();
        m_max = GameObject.Find("Max").GetComponent<UILabel>();
        m_uiRoot = GameObject.Find("UI Root");
        m_scrollView = GameObject.Find("Scroll View");
        GetUnitList();
    }

    void Update ()
    {
    }

    public void ReturnToAPIViewerMenu()
    {
        Application.LoadLevel("Debug_API_Menu");
    }

    /// <summary>
    /// リクエストパラメータ
    /// </summary>
    public void GetUnitList()
    {
        //条件：無し
        Server.Instance.UnitList(
            (res) =>
            {
                // The callback's res is not used; the data is read back from the cached response
                // file in temporaryCachePath.
                m_uListRes = DebugAPI.ReadAPIFileData<UnitListResponse>(Application.temporaryCachePath + "/response_api_units_list.mpac.bin");
                m_unitListSize = m_uListRes.Data.UnitList.Length;

                m_current.text = "1";
                m_max.text = Convert.ToString(m_unitListSize);

                Type dType = typeof(UnitInfo);
                // Includes non-public instance members, so the table can list private fields of
                // UnitInfo as well.
                MemberInfo[] members = dType.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                m_unitData = new UnitInfo[m_unitListSize];
                for (int i = 0; i < m_unitListSize; i++)
                {
                    m_unitData[i] = m_uListRes.Data.UnitList[i];
                }
                // The icons and models are built before the table, and both rely on m_unitData
                // already being filled.
                CharacterImagePreview();
                DebugAPI.TableView<UnitInfo>(dType, members, m_unitData, m_unitListSize, "UnitTable", "Table", "Label_Attr_Main", "Label_Value_Main", m_scrollView);
            }, null);
    }

    public void LeftButtonClicked()
    {
        //現在のユニットのアクティブ化を解除
        GameObject.Find("UnitTable_" + Convert.ToString(m_currentPage)).SetActive(false);
        GameObject.Find("SD_Unit_" + DebugAPI.Index(m_currentPage)).SetActive(false);
        GameObject.Find("CharacterIcon_" + DebugAPI.Index(m_currentPage)).SetActive(false);

        //無限ページ送りをできるようにする（最初から最後または逆）
        if (m_currentPage == 0) { m_currentPage = m_unitListSize - 1; }
        else { m_currentPage--; }

        //次のユニットをアクティブ化
        m_scrollView.transform.Find("UnitTable_" + Convert.ToString(m_currentPage)).gameObject.SetActive(true);
        m_uiRoot.transform.Find("SD_Unit_" + DebugAPI.Index(m_currentPage)).gameObject.SetActive(true);
        m_uiRoot.transform.Find("CharacterIcon_" + DebugAPI.Index(m_currentPage)).gameObject.SetActive(true);

        m_current.text = Convert.ToString(m_currentPage + 1);
    }

    public void RightButtonClicked()
    {
        //現在のユニットのアクティブ化を解除
        GameObject.Find("UnitTable_" + Convert.ToString(m_currentPage)).SetActive(false);
        GameObject.Find("SD_Unit_" + DebugAPI.Index(m_currentPage)).SetActive(false);
        GameObject.Find("CharacterIcon_" + DebugAPI.Index(m_currentPage)).SetActive(false);

        //無限ページ送りをできるようにする（最初から最後または逆）
        if (m_currentPage == m_unitListSize - 1) { m_currentPage = 0; }
        else { m_currentPage++; }

        //次のユニットをアクティブ化
        m_scrollView.transform.Find("UnitTable_" + Convert.ToString(m_currentPage)).gameObject.SetActive(true);
        m_uiRoot.transform.Find("SD_Unit_" + DebugAPI.Index(m_currentPage)).gameObject.SetActive(true);
        m_uiRoot.transform.Find("CharacterIcon_" + DebugAPI.Index(m_currentPage)).gameObject.SetActive(true);

        // The label is 1-based, so index 0 is shown as "1".
        m_current.text = Convert.ToString(m_currentPage + 1);
    }

    /// <summary>
    /// For each unit, instantiates a named icon and a named holder for the character model, parents
    /// both to the UI root, and places them at fixed positions. Objects for every index except 0
    /// start inactive.
    /// </summary>
    void CharacterImagePreview()
    {
        for (int i = 0; i < m_unitListSize; i++)
        {
            DebugAPI.InstantiateWithName("Texture", "CharacterIcon_" + DebugAPI.Index(i));
            // Looked up by the name InstantiateWithName just gave it; this works because the new
            // object is still active.
            var icon = GameObject.Find("CharacterIcon_" + DebugAPI.Index(i));
            var iconTex = icon.GetComponent<UITexture>();
            var texture = m_unitData[i].MstUnit.FaceIcon;
            iconTex.mainTexture = texture;
            icon.transform.parent = m_uiRoot.transform;
            icon.transform.localScale = Vector3.one;
            icon.transform.localPosition = new Vector3(-350, -180, 0);
            // Only the first page is visible at first, which matches m_currentPage starting at 0.
            if (i != 0) { icon.SetActive(false); }

            DebugAPI.InstantiateWithName("GameObject", "SD_Unit_" + DebugAPI.Index(i));
            var sd_unit = GameObject.Find("SD_Unit_" + DebugAPI.Index(i));
            var _char = m_unitData[i].MstUnit.GetUICharacterPrefab();
            var character = GameObject.Instantiate(_char) as GameObject;
            // The model is parented to the holder, so paging can hide the model together with its
            // holder.
            character.transform.parent = sd_unit.transform;
            sd_unit.transform.parent = m_uiRoot.transform;
            sd_unit.transform.localScale = Vector3.one;
            sd_unit.transform.localPosition = new Vector3(0, -1375, 0);
            character.transform.localScale = new Vector3(300, 300, 300);
            character.transform.localPosition = new Vector3(0, 0, 0);
            if (i != 0) { sd_unit.SetActive(false); }
        }
    }
}
