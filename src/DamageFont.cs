/*
 * Puts text and colour on a UILabel at a target's position, then lifts the root object by
 * RISE_SPEED per second of dt and destroys it after DISP_TIME. The dt comes from the unit's
 * DeltaTime when a unit is given.
 */
using UnityEngine;

/// <summary>
/// Number shown over a unit's HP gauge (DamageObj of BattleCommon): it takes the colour, rises for
/// a second of battle time and then removes its object. Critical numbers are drawn larger.
/// </summary>
public class DamageFont : MonoBehaviour
{
    private const float DISP_TIME = 1.0f;
    private const float RISE_SPEED = 1.0f;

    private UnitMain m_UnitMain;
    private Vector3 m_Pos;
    private float m_Time;

    public void Start(UnitMain unit, Transform target, int num, Color col) { Disp(unit, target, num.ToString(), col, 1.0f); }

    public void CriticalStart(UnitMain unit, Transform target, int num, Color col) { Disp(unit, target, num.ToString(), col, 1.5f); }

    public void HealStart(UnitMain unit, Transform target, int num, Color col) { Disp(unit, target, num.ToString(), col, 1.0f); }

    public void RegenStart(UnitMain unit, Transform target, int num, Color col) { Disp(unit, target, num.ToString(), col, 1.0f); }

    public void SlipStart(UnitMain unit, Transform target, int num, Color col) { Disp(unit, target, num.ToString(), col, 1.0f); }

    private void Disp(UnitMain unit, Transform target, string text, Color col, float scale)
    {
        m_UnitMain = unit;
        m_Pos = target.position;
        // A positive timer is what lets Update run; before Disp it is 0, so Update does nothing.
        m_Time = DISP_TIME;
        UILabel label = GetComponent<UILabel>();
        if (null != label)
        {
            label.text = text;
            label.color = col;
        }
        // The root is moved rather than this object, so the whole hierarchy above the label
        // travels together.
        transform.root.position = m_Pos;
        // Scale multiplies, so starting twice compounds it; for example, 1.5 applied twice gives
        // 2.25.
        transform.localScale *= scale;
    }

    private void Update()
    {
        if (0.0f >= m_Time)
        {
            return;
        }
        float dt = (null != m_UnitMain) ? m_UnitMain.DeltaTime() : Time.deltaTime;
        m_Time -= dt;
        // The rise uses the same dt as the timer, so the number climbs about one unit before it is
        // destroyed.
        m_Pos.y += RISE_SPEED * dt;
        transform.root.position = m_Pos;
        if (0.0f >= m_Time)
        {
            Destroy(transform.root.gameObject);
        }
    }
}
