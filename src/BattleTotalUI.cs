/*
 * Exposes the inspector-assigned battle HUD and pause script to other code through read-only
 * properties.
 */
using UnityEngine;

public class BattleTotalUI : MonoBehaviour
{
    [SerializeField] private BattleUI m_BattleUI;
    [SerializeField] private BattleUIPause m_BattleUIPause;

    public BattleUI BattleUI
    {
        get { return m_BattleUI; }
    }

    public BattleUIPause BattleUIPause
    {
        get { return m_BattleUIPause; }
    }
}
