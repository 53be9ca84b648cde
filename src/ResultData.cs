/*
 * Holds one battle's outcome on a Unity component for later screens to read. SetData is called
 * first with id, party, enemy count and quest name. SetResultData then copies the bonus flags and
 * defeated enemies from a BattleInfo and clears Retire and Lose. Drop and ClearedTime are filled
 * through their setters.
 */
using static Belrador.System.API.Common.Rewards;
using UnityEngine;

public class ResultData : MonoBehaviour
{
    // Drop kinds, as BattleCommon.DROP_TYPE (boxes counted gold, silver, copper).
    public enum ITEM_GET { BOX_N = 1, BOX_R, BOX_UR, MONEY = 5 }

    int m_Id = 0;

    bool m_BonusSpeed = false;
    bool m_BonusNoDie = false;
    bool m_BonusMassDefeat = false;
    bool m_BonusSkillFinish = false;

    int m_ClearedTime = 0;

    string[] m_DefeatedEnemies;

    string m_QuestName;

    Unit[] m_Unit;
    bool m_Retire = false;
    bool m_Lose = false;

    Drop[] m_Drop = null;
    
    public void SetData( int id, Unit[] unit, int enemymax, string questname )
    {
        m_Id = id;
        m_Unit = unit;
        // Allocates enemymax null slots; SetResultData later replaces the whole array.
        m_DefeatedEnemies = new string[enemymax];
        m_QuestName = questname;
    }

    public void SetResultData(BattleInfo info)
    {
        m_BonusSpeed = info.BonusSpeed;
        m_BonusNoDie = info.BonusNoDie;
        m_BonusMassDefeat = info.BonusMassDefeat;
        m_BonusSkillFinish = info.BonusSkillFinish;
        // Takes BattleInfo's array reference, so the length follows that array rather than
        // enemymax.
        m_DefeatedEnemies = info.DefeatedEnemies;
        // Both flags are cleared here, so Retire or Lose must be set after this call.
        m_Retire = false;
        m_Lose = false;
    }

    public Drop[] Drop
    {
        get { return m_Drop; }
        set { m_Drop = value; }
    }

    public int ID
    {
        get { return m_Id;  }
        set { m_Id = value; }
    }

    public bool BonusSpeed
    {
        get { return m_BonusSpeed; }
        set { m_BonusSpeed = value; }
    }

    public bool BonusNoDie
    {
        get { return m_BonusNoDie; }
        set { m_BonusNoDie = value; }
    }

    public bool BonusMassDefeat
    {
        get { return m_BonusMassDefeat; }
        set { m_BonusMassDefeat = value; }
    }

    public bool BonusSkillFinish
    {
        get { return m_BonusSkillFinish; }
        set { m_BonusSkillFinish = value; }
    }

    public int ClearedTime
    {
        get { return m_ClearedTime; }
        set { m_ClearedTime = value; }
    }

    public string QuestName
    {
        get { return m_QuestName; }
        set { m_QuestName = value; }
    }

    public string[] DefeatedEnemies
    {
        get { return m_DefeatedEnemies; }
    }

    /// <summary>
    /// Returns the stored array itself, not a copy.
    /// </summary>
    public Unit[] GetPartyUnit()
    {
        return m_Unit;
    }

    public bool Retire
    {
        get { return m_Retire; }
        set { m_Retire = value; }
    }

    public bool Lose
    {
        get { return m_Lose; }
        set { m_Lose = value; }
    }
}
