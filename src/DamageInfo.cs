/*
 * Plain data holder describing one hit: the unit involved, the push direction, the struck object
 * with its object and collision IDs, the skill used and the unit's sound data. ToString lists
 * every field for logging.
 */
using UnityEngine;

public class DamageInfo {
    private Unit m_Unit;
    private Vector3 m_PushVector;
    private int m_ObjectID;
    private GameObject m_Object;
    private int m_CollsionID;
    private Skill m_SkillData;
    private UnitSe m_UnitSe;
    public Unit Unit {
        get {
            return this.m_Unit;
        }
        set {
            this.m_Unit = value;
        }
    }
    public Vector3 PushVector {
        get {
            return this.m_PushVector;
        }
        set {
            this.m_PushVector = value;
        }
    }
    public int ObjectID {
        get {
            return this.m_ObjectID;
        }
        set {
            this.m_ObjectID = value;
        }
    }
    public GameObject Object {
        get {
            return this.m_Object;
        }
        set {
            this.m_Object = value;
        }
    }
    public int CollsionID {
        get {
            return this.m_CollsionID;
        }
        set {
            this.m_CollsionID = value;
        }
    }
    public Skill SkillData {
        get {
            return this.m_SkillData;
        }
        set {
            this.m_SkillData = value;
        }
    }
    public UnitSe UnitSe {
        get {
            return this.m_UnitSe;
        }
        set {
            this.m_UnitSe = value;
        }
    }
    /// <summary>
    /// Prints the raw fields; string.Format shows a null reference field as empty text.
    /// </summary>
    public override string ToString() {
        return string.Format("[DamageInfo: m_Unit={0}, m_PushVector={1}, m_ObjectID={2}, m_Object={3}, m_CollsionID={4}, m_SkillData={5}, m_UnitSe={6}]", this.m_Unit, this.m_PushVector, this.m_ObjectID, this.m_Object, this.m_CollsionID, this.m_SkillData, this.m_UnitSe);
    }
}
