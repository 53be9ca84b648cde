/*
 * Holds up to three units by 1-based order, with order 1 as the leader. Slots that are never set
 * stay null, and every reader below either keeps or skips those nulls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Belrador.System;
using Belrador.System.Exception;
using Belrador.System.API;

public class Party {
    private int m_index = 0;
    private Unit[] m_member = new Unit[3];

    public int Index {
        get {
            return m_index;
        }
        set {
            m_index = value;
        }
    }

    /// <summary>
    /// Orders outside 1..3 are logged and ignored. Adding to an order that is already filled
    /// replaces the unit there.
    /// </summary>
    public void AddMemberAt(int order, Unit unit) {
        if (order < 1 || order > 3) {
            Debug.LogError("有効なparty_orderは1〜3です。ユニットは無視されます。 : " + unit);
            return;
        }

        m_member[order - 1] = unit;
    }

    public List<Unit> GetMember() {
        // Always returns three entries, including nulls for empty slots, as a new list the caller
        // may change.
        return new List<Unit>(m_member);
    }

    public Unit GetMemberById(int id) {
        return Array.Find(m_member, (Unit unit) => unit != null && unit.ID == id);
    }

    public int[] GetMemberIDs() {
        // Skips null slots, so the number of IDs equals the number of filled slots.
        return Extensions.Convert(m_member.NotNull(), (Unit u) => u.ID);
    }

    /// <summary>
    /// Null if order 1 was never set.
    /// </summary>
    public Unit Leader { get { return m_member[0]; } }

    public override string ToString() {
        return String.Format("[Party: m_index={0}, m_member={1}]", m_index, Extensions.Join(m_member.ToStrings(), ","));
    }
}
