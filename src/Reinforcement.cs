/*
 * Holds another player's helper unit as values fixed by the constructor, together with that
 * player's profile. Most ISortable setters throw, except ElementLv, PartyIndex and PartyOrder,
 * which store their values. Master unit and skill data are looked up by code on first access and
 * cached. ToUnit combines the stored stats with the master record to build a Unit. The time
 * members parse last_action_at.
 */
using System;
using Belrador.System.API.Common;
using UnityEngine;

public class Reinforcement : ISortable
{
    private int hp;
    private int unit_id;
    private int attack;
    private int defense;
    private double speed;
    private int unit_lv;
    private int ext_lv_count;
    private int real_max_lv;
    private int element_lv;
    private int party_index;
    private int party_order;
    private string mst_unit_code;
    private string job_skill_code;
    private string leader_skill_code;
    private int user_id;
    private int user_lv;
    private string user_name;
    private string comment;
    private bool friend;
    private int friendpoint;
    private string last_action_at;
    private WeaponInfo weapon;

    private MstUnit m_mstUnit;
    private MstSkill m_leaderSkill;
    private MstSkill m_jobSkill;

    /// <summary>
    /// Leaves every field at its default; because the fields are private, a subclass must override
    /// the virtual properties to supply values.
    /// </summary>
    protected Reinforcement() { }

    /// <summary>
    /// Watch the order: element_lv, party_index and party_order come last, after weapon, so swapped
    /// int arguments compile silently.
    /// </summary>
    public Reinforcement(int hp, int unit_id, int attack, int defense, double speed, int unit_lv, int ext_lv_count, int real_max_lv, string mst_unit_code, string job_skill_code, string leader_skill_code, int user_id, int user_lv, string user_name, string comment, bool friend, int friendpoint, string last_action_at, WeaponInfo weapon, int element_lv, int party_index, int party_order)
    {
        this.hp = hp;
        this.unit_id = unit_id;
        this.attack = attack;
        this.defense = defense;
        this.speed = speed;
        this.unit_lv = unit_lv;
        this.ext_lv_count = ext_lv_count;
        this.real_max_lv = real_max_lv;
        this.mst_unit_code = mst_unit_code;
        this.job_skill_code = job_skill_code;
        this.leader_skill_code = leader_skill_code;
        this.user_id = user_id;
        this.user_lv = user_lv;
        this.user_name = user_name;
        this.comment = comment;
        this.friend = friend;
        this.friendpoint = friendpoint;
        this.last_action_at = last_action_at;
        this.weapon = weapon;
        this.element_lv = element_lv;
        this.party_index = party_index;
        this.party_order = party_order;
    }

    // ISortable
    public virtual int Hp
    {
        get
        {
            return hp;
        }
        set
        {
            // The value is fixed by the constructor; this setter always throws
            // NotImplementedException.
            throw new NotImplementedException();
        }
    }

    // ISortable
    public int UnitId
    {
        get
        {
            return unit_id;
        }
    }

    // ISortable
    public virtual int Attack
    {
        get
        {
            return attack;
        }
        set
        {
            throw new NotImplementedException();
        }
    }

    // ISortable
    public int Defense
    {
        get
        {
            return defense;
        }
    }

    // ISortable
    public double Speed
    {
        get
        {
            return speed;
        }
    }

    // ISortable
    public virtual int UnitLv
    {
        get
        {
            return unit_lv;
        }
        set
        {
            throw new NotImplementedException();
        }
    }

    // ISortable
    public int ExtLvCount
    {
        get
        {
            return ext_lv_count;
        }
    }

    /// <summary>
    /// Returns the stored real_max_lv as given; it is not derived from unit_lv.
    /// </summary>
    public int UnitLvMax
    {
        get
        {
            return real_max_lv;
        }
    }

    // ISortable
    public virtual string MstUnitCode
    {
        get
        {
            return mst_unit_code;
        }
        set
        {
            throw new NotImplementedException();
        }
    }

    // ISortable
    public string JobSkillCode
    {
        get
        {
            return job_skill_code;
        }
    }

    // ISortable
    public string LeaderSkillCode
    {
        get
        {
            return leader_skill_code;
        }
    }

    public virtual int UserId
    {
        get
        {
            return user_id;
        }
        set
        {
            throw new NotImplementedException();
        }
    }

    public int UserLv
    {
        get
        {
            return user_lv;
        }
    }

    public string UserName
    {
        get
        {
            return user_name;
        }
    }

    public string Comment
    {
        get
        {
            return comment;
        }
    }

    public bool Friend
    {
        get
        {
            return friend;
        }
    }

    // ISortable
    public int FriendPoint
    {
        get
        {
            return friendpoint;
        }
    }

    public virtual string LastActionAt
    {
        get
        {
            return last_action_at;
        }
        set
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Reads LastActionAt through the virtual getter so overrides apply; the result is negative if
    /// the action lies after now, e.g. now 12:00 and last 11:30 gives 30 minutes.
    /// </summary>
    public TimeSpan GetElapsedTimeAtLastAction(System.DateTime now)
    {
        return now - LastActionAt.ToDateTime();
    }

    // ISortable
    public WeaponInfo WeaponInfo
    {
        get
        {
            // Returns the shared WeaponInfo.NULL object so callers can read weapon fields without
            // a null check; ToUnit still tests the raw field.
            if (weapon == null)
            {
                return WeaponInfo.NULL;
            }
            return weapon;
        }
    }

    // ISortable
    public int ElementLv
    {
        get
        {
            return element_lv;
        }
        set
        {
            element_lv = value;
        }
    }

    // ISortable
    public int PartyIndex
    {
        get
        {
            return party_index;
        }
        set
        {
            party_index = value;
        }
    }

    // ISortable
    public int PartyOrder
    {
        get
        {
            return party_order;
        }
        set
        {
            party_order = value;
        }
    }

    // ISortable
    public Texture FaceIcon
    {
        get
        {
            return this.MstUnit.FaceIcon;
        }
    }

    // ISortable
    public virtual MstUnit MstUnit
    {
        get
        {
            // Cached after the first lookup; if FindByCode returns null, the lookup repeats on
            // every access.
            if (m_mstUnit == null)
            {
                // The global:: prefix is needed because this property's name hides the MstUnit
                // type.
                m_mstUnit = global::MstUnit.FindByCode(mst_unit_code);
            }
            return m_mstUnit;
        }
        set
        {
            throw new NotImplementedException();
        }
    }

    // ISortable
    public MstSkill LeaderSkill
    {
        get
        {
            if (m_leaderSkill == null)
            {
                // A null or empty code maps to MstSkill.NULL instead of a lookup.
                if (!string.IsNullOrEmpty(leader_skill_code))
                {
                    m_leaderSkill = MstSkill.FindByCode(leader_skill_code);
                }
                else
                {
                    m_leaderSkill = MstSkill.NULL;
                }
            }
            return m_leaderSkill;
        }
    }

    // ISortable
    public MstSkill JobSkill
    {
        get
        {
            if (m_jobSkill == null)
            {
                // Uses Length rather than IsNullOrEmpty, so a null job_skill_code throws
                // NullReferenceException here; an empty one maps to MstSkill.NULL.
                if (job_skill_code.Length > 0)
                {
                    m_jobSkill = MstSkill.FindByCode(job_skill_code);
                }
                else
                {
                    m_jobSkill = MstSkill.NULL;
                }
            }
            return m_jobSkill;
        }
    }

    public System.DateTime RelativeLoginDate
    {
        get
        {
            // Parses through DateUtil, separately from the ToDateTime extension used by
            // GetElapsedTimeAtLastAction.
            return DateUtil.GetDateTime(LastActionAt);
        }
    }

    public string RelativeLoginDateString
    {
        get
        {
            // Passes the suffixes for past and future times to the relative formatter.
            return DateUtil.GetRelativeDateString(RelativeLoginDate, "前", "後");
        }
    }

    /// <summary>
    /// 援軍ユニットの表現に必要な一通りの情報を埋め込んだUnitクラスのインスタンスを返す。
    /// </summary>
    public Unit ToUnit()
    {
        // 援軍は「使い捨て」なので上限経験値やIDの意味は無い。
        // ユニットIDは、援軍となった時点で割り振られる数値で、援軍1体ごとに一意となる。

        // 所持スキルのうちわけ
        EntrySkill skill = new EntrySkill(MstUnit.AttackSkillCodes.Default,
                                          MstUnit.AttackSkillCodes.Combo,
                                          MstUnit.AttackSkillCodes.Run,
                                          MstUnit.DefenseSkillCodes.Default,
                                          MstUnit.DefenseSkillCodes.Cure,
                                          job_skill_code,
                                          leader_skill_code);

        // Unit.MaxExp的な値が無いのでとりあえず０
        int exp = 0;

        // Level and stats come from this instance; cost and SP gauge come from the master record;
        // speed is narrowed from double to float.
        var param = new Parameter(unit_lv,
                                  MstUnit.Cost,
                                  attack,
                                  defense,
                                  hp,
                                  (float) speed,
                                  (float) MstUnit.SpGauge);

        // Job id comes from the master record, JobType.Nothing and UnitSize.Medium are fixed,
        // rarity and element type come from the master record, and element_lv comes from this
        // instance.
        var attribute = new AttributeData((int)MstUnit.MstJob.Id,
                                          (int)JobType.Nothing,
                                          (int)UnitSize.Medium,
                                          MstUnit.Rarity,
                                          MstUnit.ElementType,
                                          element_lv,
                                          1);
        
        // The helper's unit id is passed through as the built Unit's id.
        int unit_id_ = unit_id;
        // When no weapon is set, the item code is read from the WeaponInfo.NULL object.
        var unit = new Unit(MstUnit.FirstName,
                            MstUnit.LastName,
                            MstUnit.BundleUrl,
                            MstUnitCode,
                            WeaponInfo.MstItemCode,
                            MstUnit.BattleAICode,
                            skill,
                            param,
                            attribute,
                            unit_id_,
                            false,
                            real_max_lv,
                            ext_lv_count);

        // The built Unit gets the zero experience set above and the stored party index.
        unit.Exp = exp;
        unit.PartyIndex = party_index;
        // A weapon object is attached only when one was supplied; otherwise Unit keeps whatever
        // its constructor set.
        if (weapon != null)
        {
            unit.Weapon = weapon.ToWeapon();
        }
        
        return unit;
    }

    public override string ToString()
    {
        // Omits ext_lv_count and weapon.
        return string.Format("[Reinforcement: hp={0}, unit_id={1}, attack={2}, defense={3}, speed={4}, unit_lv={5}, real_max_lv={6}, element_lv={7}, party_index={8}, party_order={9}, mst_unit_code={10}, job_skill_code={11}, leader_skill_code={12}, user_id={13}, user_lv={14}, user_name={15}, comment={16}, friend={17}, friendpoint={18}, last_action_at={19}]", hp, unit_id, attack, defense, speed, unit_lv, real_max_lv, element_lv, party_index, party_order, mst_unit_code, job_skill_code, leader_skill_code, user_id, user_lv, user_name, comment, friend, friendpoint, last_action_at);
    }
}
