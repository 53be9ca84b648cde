/*
 * Fills the party icon widgets: one widget set per party slot gets face, level and touch data from
 * its unit, empty slots are blanked, and widget slot 3 always comes from the helper.
 */
using UnityEngine;
using System;
using System.Linq;

public class PartyBase : MonoBehaviour {
    [HideInInspector]
    public Unit[] m_partyMember = null;

    [Serializable]
    public class MemberWidgets
    {
        public UITexture Face;
        public UILabel Level;
        public IconTouch IconTouch;
    }

    public MemberWidgets[] m_memberWidgets = null;

    public void SetPartyMemberIcon(Party party, Reinforcement helper)
    {
        // 記入するリストを初期化
        m_partyMember = party.GetMember().ToArray();
        // m_memberWidgets needs at least as many entries as party members, and at least four,
        // because the helper is written to index 3.
        for (int i = 0; i < m_partyMember.Length; i++)
        {
            // Partyのステータスを格納
            if (m_partyMember[i] != null)
            {
                m_memberWidgets[i].Face.mainTexture = m_partyMember[i].MstUnit.FaceIcon;
                m_memberWidgets[i].Level.text = string.Format("Lv.{0}", m_partyMember[i].Parameter.Level.ToString());
                m_memberWidgets[i].IconTouch.SetData(m_partyMember[i], true);
            }
            else
            {
                // Empty slots clear their face and level but keep their previous IconTouch data.
                m_memberWidgets[i].Face.mainTexture = null;
                m_memberWidgets[i].Level.text = "";
            }
        }

        // Helperも同様にセット
        m_memberWidgets[3].Face.mainTexture = helper.FaceIcon;
        m_memberWidgets[3].Level.text = string.Format("Lv.{0}", helper.UnitLv);
        m_memberWidgets[3].IconTouch.SetData(helper.ToUnit(), false);
    }

    public void ClearPartyMemberIcon()
    {
        foreach (var m in m_memberWidgets)
        {
            // Only faces are cleared; levels and touch data stay as they were set.
            m.Face.mainTexture = null;
        }
    }
}
