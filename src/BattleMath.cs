/*
 * Turns units, skills and special effects into battle numbers: damage, healing, HP and
 * special-gauge changes, and timed status effects. Damage starts from attack plus weapon attack,
 * then lets the weapon skill's special, the skill and the skill's own special adjust it, in that
 * order. After that it applies defense, a random roll, element and critical multipliers, and
 * finally the target's guard and damage cut. BadStatus and GoodStatus roll to apply a timed state
 * and may hand off to StatusChange, which turns each skill slot into a clamped stat change and
 * records it on the target. The static Critical and Attr flags are shared by all callers and
 * describe only the most recent Damage call.
 */
using UnityEngine;
using System;

public class BattleMath : MonoBehaviour
{
    /// <summary>
    /// Set by CriticalMath on every call and cleared at the start of Damage, so reading Critical
    /// right after Damage tells whether that hit rolled a critical.
    /// </summary>
    static bool m_Critical = false;
    public static bool Critical
    {
        get { return m_Critical; }
    }
    /// <summary>
    /// Set true only inside AttributeMath when the element bonus is above zero. Damage clears it
    /// first, and AttributeMath runs only for PLAYER attackers, so for other attackers it stays
    /// false.
    /// </summary>
    static bool m_Attr = false;
    public static bool Attr
    {
        get { return m_Attr; }
    }
    /// <summary>
    /// Rolls a critical hit for p1 using skill sk and returns the damage multiplier: the critical
    /// ratio on success, 1 otherwise. The chance comes from the first slot whose case is 11: ENTUBE
    /// takes the param as the chance, NORMAL scales the unit's Critical by (param/100 + 1), and
    /// AMOUNT adds the param. With no case-11 slot the chance stays 0 and no critical can happen.
    /// Example: Critical 20 with NORMAL param 50 gives 20 × 1.5 = 30, so a roll in [0, 100] below
    /// 30 crits.
    /// </summary>
    static float CriticalMath(Unit p1, Skill sk)
    {
        float critical_damage_num = 0;
        float param = 0;
        for (int i = 0; i < Skill.PARAM_MAX; i++)
        {
            // Only the first matching slot is read; the break after it leaves any later case-11
            // slot unused.
            if (sk.GetParamCase(i) == 11)
            {
                param = sk.GetParam(i);
                if (sk.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                {
                    critical_damage_num = param;
                }
                else if (sk.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                {
                    critical_damage_num = p1.NowStatus.Critical * ((param * 0.01F) + 1f);
                }
                else if (sk.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                {
                    critical_damage_num = p1.NowStatus.Critical + param;
                }
                break;
            }
        }
        // Unity's float Random.Range can return either end of its range and the test is strict, so
        // a chance above 100 always crits and a chance of 0 or less never does.
        float rand = UnityEngine.Random.Range(0f, 100f);
        if (critical_damage_num > rand)
        {
            // With no case-12 slot the unit's own CriticalDamage is the multiplier.
            float damage_ratio = p1.NowStatus.CriticalDamage;
            for (int i = 0; i < Skill.PARAM_MAX; i++)
            {
                // Same slot rules as the chance above, applied to case 12: ENTUBE replaces the
                // ratio, NORMAL scales CriticalDamage by (param/100 + 1), and AMOUNT adds to it.
                // Example: CriticalDamage 1.5 with NORMAL param 20 gives 1.8.
                if (sk.GetParamCase(i) == 12)
                {
                    param = sk.GetParam(i);
                    if (sk.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        damage_ratio = param;
                    }
                    else if (sk.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        damage_ratio = p1.NowStatus.CriticalDamage * ((param * 0.01F) + 1.0f);
                    }
                    else if (sk.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        damage_ratio = p1.NowStatus.CriticalDamage + param;
                    }
                    break;
                }
            }
            m_Critical = true;
            return damage_ratio;
        }

        // A miss returns a neutral multiplier, so Damage passes through unchanged apart from the
        // flag.
        m_Critical = false;
        return 1;
    }

    /// <summary>
    /// Decides whether special sp applies against target p2. A null special never applies, and a
    /// non-empty StartTime makes it fail whenever DateUtil.GetDateTimeCompare returns a positive
    /// result for that time. After that, each enabled filter (a value above 0, or a non-empty unit
    /// code) assigns isCheck outright. The outcome is therefore set by the last enabled filter in
    /// the order kind, race, state, stage, unit, element. With no filter enabled the special does
    /// not apply.
    /// </summary>
    public static bool SpecialCheck(Special sp, Unit p2)
    {
        if (sp == null)
            return false;

        if (sp.StartTime != null)
        {
            if (string.Empty != sp.StartTime)
            {
                if (0 >= DateUtil.GetDateTimeCompare(sp.StartTime))
                {
                    if (0 < DateUtil.GetDateTimeCompare(sp.StartTime))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        bool isCheck = false;

        if (0 < sp.TargetKind)
        {
            if (sp.TargetKind == p2.Attribute.Kind)
            {
                isCheck = true;
            }
            else
            {
                isCheck = false;
            }
        }
        if (0 < sp.TargetRace)
        {
            if (sp.TargetRace == p2.Attribute.Race)
            {
                isCheck = true;
            }
            else
            {
                isCheck = false;
            }
        }
        if (0 < sp.TargetState)
        {
            bool isState = false;
            // TargetState above 100 names a good state at index TargetState - 100, the same offset
            // GoodStatus takes from SupportPattern; 100 or below names a bad state index directly.
            // Example: 103 checks good state 3, while 3 checks bad state 3.
            if (100 < sp.TargetState)
            {
                if (p2.NowStatus.GetGoodState(sp.TargetState - 100))
                {
                    isState = true;
                }
            }
            else
            {
                if (p2.NowStatus.GetBadState(sp.TargetState))
                {
                    isState = true;
                }
            }
            isCheck = isState;
        }
        if (0 < sp.TargetStage)
        {
            // Compared with the TimeType of the current stage from BattleData, so this filter
            // depends on the stage being played rather than on the target.
            if (sp.TargetStage == BattleData.GetStageData().TimeType)
            {
                isCheck = true;
            }
            else
            {
                isCheck = false;
            }
        }
        if (sp.TargetUnit != null)
        {
            if (string.Empty != sp.TargetUnit)
            {
                if (sp.TargetUnit == p2.Code)
                {
                    isCheck = true;
                }
                else
                {
                    isCheck = false;
                }
            }
        }
        if (0 < sp.TargetElement)
        {
            if (sp.TargetElement == p2.Attribute.Element)
            {
                isCheck = true;
            }
            else
            {
                isCheck = false;
            }
        }

        return isCheck;
    }
    /// <summary>
    /// Returns the damage p1 deals to p2 with skill p1sk, truncated to an int. Each call resets
    /// m_Attr and m_Critical before recomputing them. Any stored revenge damage on p1 may also be
    /// used up, so one call has side effects on p1 as well as returning a number.
    /// </summary>
    public static int Damage(Unit p1, Unit p2, Skill p1sk)
    {
        float battle_type_under = 0;
        float battle_type_num = 0;
        float battle_type_over = 0;

        float battele_end_num = 0;

        float decade = 0;
        float floor = 0;
        float corrected_value = 0;



        Special special_one = null;
        bool p1_special_check = false;

        Special special_two = null;
        bool weapon_special_check = false;

        m_Attr = false;
        m_Critical = false;

        // The skill's special is looked up before the base is built. Its case-1 and case-16 slots
        // are applied later, and only when SpecialCheck passes against this target.
        special_one = BattleData.GetSpecialData(p1sk.Specially);
        p1_special_check = SpecialCheck(special_one, p2);



        // The attacker's current attack, plus weapon attack below, forms the base that every
        // NORMAL case-1 percentage is taken from.
        battle_type_under = p1.NowStatus.Attack;


        // Weapon attack and the weapon skill's special count only when the unit has a weapon code;
        // the special also needs a non-null WeaponSkill.
        if (null != p1.WeaponCode)
        {
            Weapon weapon = p1.Weapon;

            Skill weaponskill = p1.NowStatus.WeaponSkill;

            battle_type_under += weapon.Attack;

            if (weaponskill != null)
            {
                special_two = BattleData.GetSpecialData(weaponskill.Specially);
                weapon_special_check = SpecialCheck(special_two, p2);
                if(weapon_special_check)
                {
                    // Case-1 slots gather bonus damage in battele_end_num. ENTUBE replaces
                    // whatever has been gathered so far, NORMAL adds param percent of the base,
                    // and AMOUNT adds the param. This weapon pass runs first, so a later ENTUBE
                    // slot from the skill or its special overwrites the weapon's bonus.
                    for(int i=0;i<Skill.PARAM_MAX;i++)
                    {
                        if(special_two.GetParamCase(i) == 1)
                        {
                            if(special_two.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                            {
                                battele_end_num = special_two.GetParam(i);
                            }
                            else if(special_two.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                            {
                                battele_end_num += battle_type_under * (special_two.GetParam(i) * 0.01f);
                            }
                            else if (special_two.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                            {
                                battele_end_num += special_two.GetParam(i);
                            }
                            break;
                        }
                    }
                }
            }
        }


        // The skill's own case-1 slot runs second, so its NORMAL and AMOUNT values add onto the
        // weapon's bonus. Example: base 120 with NORMAL param 50 adds 60.
        for (int i = 0; i < Skill.PARAM_MAX; i++)
        {
            if (p1sk.GetParamCase(i) == 1)
            {
                if (p1sk.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                {
                    battele_end_num = p1sk.GetParam(i);
                }
                else if (p1sk.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                {
                    battele_end_num += battle_type_under * (p1sk.GetParam(i) * 0.01f);
                }
                else if (p1sk.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                {
                    battele_end_num += p1sk.GetParam(i);
                }
                break;
            }
        }


        // The skill's special runs last among the case-1 passes, and only when it matched the
        // target.
        if (p1_special_check)
        {
            for (int i = 0; i < Skill.PARAM_MAX; i++)
            {
                if (special_one.GetParamCase(i) == 1)
                {
                    if (special_one.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        battele_end_num = special_one.GetParam(i);
                    }
                    else if (special_one.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        battele_end_num += battle_type_under * (special_one.GetParam(i) * 0.01f);
                    }
                    else if (special_one.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        battele_end_num += special_one.GetParam(i);
                    }
                    break;
                }
            }
        }


        // Ten percent of base plus bonus is the raw damage before defense. Example: base 120 and
        // bonus 60 give 18.
        battle_type_over = (battle_type_under + battele_end_num) * 0.1f;

        // Defense is divided by total attack, then turned into a random range [decade, floor] that
        // never falls below 0.3 and 0.5. Example: defense 90 against 180 gives 0.5, so the range
        // is 0.4 to 0.6 and 18 becomes 7.2 to 10.8. Defense equal to total attack gives 1.0, and
        // the range bottoms out at 0.3 to 0.5.
        corrected_value = p2.NowStatus.Defense / (battle_type_under + battele_end_num);
        decade = 0.9f - corrected_value;
        if (0.3f > decade)
        {
            decade = 0.3f;
        }
        floor = 1.1f - corrected_value;
        if (0.5f > floor)
        {
            floor = 0.5f;
        }

        battle_type_over *= UnityEngine.Random.Range(decade, floor);

        // Element advantage applies only when the attacker's status type is PLAYER; otherwise
        // m_Attr stays false from the reset above.
        if (p1.NowStatus.Type == Status.TYPE.PLAYER)
        {
            float attribute_num = AttributeMath(p1, p2);
            battle_type_over *= attribute_num;
        }

        // A negative result is replaced by Unity's integer Random.Range(0, 5), which excludes its
        // upper end, so the hit becomes 0 to 4 before the critical multiplier.
        if (0 > battle_type_over)
        {
            battle_type_over = 0;
            battle_type_over = UnityEngine.Random.Range(0, 5);
        }

        // The critical roll comes after the defense roll and the element bonus, so its ratio
        // scales the whole result; it also sets the Critical flag that callers read.
        battle_type_over *= CriticalMath(p1, p1sk);


        // Case-16 slots adjust the nearly finished damage. ENTUBE sets it outright, NORMAL
        // multiplies by (100 + param) / 100, and AMOUNT adds the param. Example: param 30
        // multiplies by 1.3, and param -20 by 0.8. The skill's slot runs first, then its
        // special's, then the weapon special's, so an ENTUBE in a later pass wins.
        for (int i = 0; i < Skill.PARAM_MAX; i++)
        {
            if (p1sk.GetParamCase(i) == 16)
            {
                if (p1sk.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                {
                    battle_type_over = p1sk.GetParam(i);
                }
                else if (p1sk.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                {
                    float baritu_01 = (100 + p1sk.GetParam(i)) * 0.01f;
                    battle_type_over *= baritu_01;
                }
                else if (p1sk.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                {
                    battle_type_over += p1sk.GetParam(i);
                }
                break;
            }
        }


        // SpDamage scales only SPECIAL-type skills. It comes before the two special passes, so an
        // ENTUBE case-16 slot there replaces it.
        if (p1sk.SkillType == (int)Skill.SKILL_TYPE.SPECIAL)
        {
            battle_type_over *= p1.NowStatus.SpDamage;
        }


        if (p1_special_check)
        {
            for (int i = 0; i < Skill.PARAM_MAX; i++)
            {
                if (special_one.GetParamCase(i) == 16)
                {
                    if (special_one.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        battle_type_over = special_one.GetParam(i);
                    }
                    else if (special_one.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        float baritu_02 = (100 + special_one.GetParam(i)) * 0.01f;
                        battle_type_over *= baritu_02;
                    }
                    else if (special_one.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        battle_type_over += special_one.GetParam(i);
                    }
                    break;
                }
            }
        }

        if (weapon_special_check)
        {
            for (int i = 0; i < Skill.PARAM_MAX; i++)
            {
                if (special_two.GetParamCase(i) == 16)
                {
                    if (special_two.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        battle_type_over = special_two.GetParam(i);
                    }
                    else if (special_two.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        float baritu_02 = (100 + special_two.GetParam(i)) * 0.01f;
                        battle_type_over *= baritu_02;
                    }
                    else if (special_two.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        battle_type_over += special_two.GetParam(i);
                    }
                    break;
                }
            }
        }

        // Stored revenge damage is added once and then cleared. While good state 7 is active, it
        // is neither added nor cleared, and stays stored for a later hit.
        if (!p1.NowStatus.GetGoodState(7) && 0 < p1.NowStatus.RevengeTatalHp)
        {
            battle_type_over += p1.NowStatus.RevengeTatalHp;
            p1.NowStatus.RevengeTatalHp = 0;
        }

        // battle_type_num is reused here as a cut percentage. It is reset so that a target without
        // Gard gets no guard cut.
        battle_type_num = 0;
        // The guard amount comes from the first case-17 slot of the target's GardSkill, read only
        // while Gard is set.
        if (p2.NowStatus.Gard)
        {
            for (int i = 0; i < Skill.PARAM_MAX; i++)
            {
                if (p2.NowStatus.GardSkill.GetParamCase(i) == 17)
                {
                    if (p2.NowStatus.GardSkill.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        battle_type_num = p2.NowStatus.GardSkill.GetParam(i);
                    }
                    else if (p2.NowStatus.GardSkill.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        battle_type_num *= ((p2.NowStatus.GardSkill.GetParam(i) * 0.01f) + 1.0f);
                    }
                    else if (p2.NowStatus.GardSkill.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        battle_type_num += p2.NowStatus.GardSkill.GetParam(i);
                    }
                    break;
                }
            }
        }
        // Cuts are percentages capped at 100, so a cut can bring damage down to zero but never
        // below it. Guard and DamageCut stack by multiplying: cuts of 30 and 20 leave 0.7 × 0.8 =
        // 0.56 of the damage.
        if (0 < battle_type_num)
        {
            if (100 < battle_type_num)
            {
                battle_type_num = 100;
            }
            battle_type_over *= (float)(1.0F - (battle_type_num * 0.01f));
        }

        battle_type_num = p2.NowStatus.DamageCut;
        if (0 < battle_type_num)
        {
            if (100 < battle_type_num)
            {
                battle_type_num = 100;
            }
            battle_type_over *= (float)(1.0F - (battle_type_num * 0.01f));
        }

        // The cast to int drops the fraction toward zero, so 9.9 becomes 9.
        return (int)battle_type_over;


    }


    /// <summary>
    /// Returns the HP that p1sk heals on p2, from its case-10 slots; p1 is not read. Unlike the
    /// damage scans, this loop has no break, so every case-10 slot applies in slot order. ENTUBE
    /// replaces the amount, NORMAL replaces it with param percent of p2's maximum HP, and AMOUNT
    /// adds to it. Example: max HP 500 with NORMAL param 20 gives 100. With no case-10 slot the
    /// result is 0.
    /// </summary>
    public static int Healing(Unit p1, Unit p2, Skill p1sk)
    {
        float baritu = 0;
        int hsp = 0;
        for (int i = 0; i < Skill.PARAM_MAX; i++)
        {
            if (p1sk.GetParamCase(i) == 10)
            {
                if (p1sk.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                {
                    hsp = (int)p1sk.GetParam(i);
                }
                else if (p1sk.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                {
                    baritu = p1sk.GetParam(i) * 0.01f;
                    hsp = (int)(p2.NowStatus.MaxHitPoint * baritu);
                }
                else if (p1sk.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                {
                    hsp += (int)p1sk.GetParam(i);
                }
            }
        }
        return hsp;
    }

    /// <summary>
    /// Returns current HP as a fraction of maximum HP: 250 of 500 gives 0.5. A zero maximum returns
    /// 0 instead of dividing, which would give NaN or infinity.
    /// </summary>
    public static float GetNowHpPercent(Unit p)
    {
        if (0 == p.NowStatus.MaxHitPoint)
        {
            return 0;
        }
        else
        {
            float max = p.NowStatus.MaxHitPoint;
            float now = p.NowStatus.HitPoint;

            return (now / max);
        }
    }



    /// <summary>
    /// Adds d, which may be negative, then clamps HP to [0, MaxHitPoint]. Example: HP 30 with max
    /// 100 ends at 0 for d = -50 and at 100 for d = +90.
    /// </summary>
    public static void SetHitPoint(Unit p, int d)
    {
        p.NowStatus.HitPoint += d;

        if (0 > p.NowStatus.HitPoint)
        {
            p.NowStatus.HitPoint = 0;
        }
        else
        {
            if (p.NowStatus.MaxHitPoint < p.NowStatus.HitPoint)
            {
                p.NowStatus.HitPoint = p.NowStatus.MaxHitPoint;
            }
        }
    }

    /// <summary>
    /// Refills HP to the current maximum, which may already include changes recorded by
    /// StatusChange.
    /// </summary>
    public static void SetHpMax(Unit p)
    {
        p.NowStatus.HitPoint = p.NowStatus.MaxHitPoint;
    }


    /// <summary>
    /// Adds num to the special gauge and converts each full 100 into one stock. Units that are
    /// helpers and not friends are skipped entirely. Example: gauge 90 plus 250 is 340, which adds
    /// 3 stocks and leaves 40.
    /// </summary>
    public static void SpecialSkillGaugeAdd(Unit unit, float num)
    {
        if (unit.Helper && !unit.Friend)
        {
            return;
        }

        unit.NowStatus.SpGauge += num;

        // With three or more stocks the gauge cannot build, so it is emptied right after the add.
        if (3 <= unit.NowStatus.SpStock)
        {
            unit.NowStatus.SpGauge = 0;
            return;
        }
        // The test is strict, so a gauge of exactly 100 stays as it is until more is added. Stocks
        // beyond the cap of 3 are dropped by SpecialSkillStockAdd, but the gauge is still reduced
        // by the full stock_count × 100.
        if (100f < unit.NowStatus.SpGauge)
        {
            int stock_count = (int)(unit.NowStatus.SpGauge / 100f);
            SpecialSkillStockAdd(unit, stock_count);
            unit.NowStatus.SpGauge -= stock_count * 100f;
        }
        else if (0f > unit.NowStatus.SpGauge)
        {
            // A negative num can pull the gauge below zero. It is floored at 0, and no stock is
            // taken away.
            unit.NowStatus.SpGauge = 0f;
        }
    }

    /// <summary>
    /// Adds num stocks, which may be negative, and clamps the total to [0, 3].
    /// </summary>
    public static void SpecialSkillStockAdd(Unit unit, int num)
    {
        unit.NowStatus.SpStock += num;

        if (3 < unit.NowStatus.SpStock)
        {
            unit.NowStatus.SpStock = 3;
        }
        else if (0 > unit.NowStatus.SpStock)
        {
            unit.NowStatus.SpStock = 0;
        }
    }


    /// <summary>
    /// Returns the element multiplier for p1 hitting p2: 1 plus a bonus from each of p1's element
    /// levels 1 to 5 that is above 0. Index 0 never adds. Levels 1, 2 and 3 each give 0.05 per
    /// level when p2 has level 3, 1 or 2 respectively. Levels 4 and 5 give 0.05 per level against
    /// p2's level 5 or 4, or else 0.025 per level if p2 has any of levels 1 to 3. Example: p1 level
    /// 2 at index 1 against p2 with index 3 gives 1.1.
    /// </summary>
    private static float AttributeMath(Unit p1, Unit p2)
    {
        int level;
        float battle_num = 0;

        m_Attr = false;
        // Bonuses from several attacker elements add together. With no match the result is exactly
        // 1 and m_Attr stays false.
        for (int i = 0; i < 6; i++)
        {
            level = p1.NowStatus.GetElementLevel(i);
            if (0 < level)
            {
                if (i == 1)
                {
                    if (0 < p2.NowStatus.GetElementLevel(3))
                    {
                        battle_num += level * 0.05F;
                    }
                }
                else if (i == 2)
                {
                    if (0 < p2.NowStatus.GetElementLevel(1))
                    {
                        battle_num += level * 0.05f;
                    }
                }
                else if (i == 3)
                {
                    if (0 < p2.NowStatus.GetElementLevel(2))
                    {
                        battle_num += level * 0.05f;
                    }
                }
                else if (i == 4)
                {
                    if (0 < p2.NowStatus.GetElementLevel(5))
                    {
                        battle_num += level * 0.05f;
                    }
                    else if (
                        (0 < p2.NowStatus.GetElementLevel(1)) ||
                        (0 < p2.NowStatus.GetElementLevel(2)) ||
                        (0 < p2.NowStatus.GetElementLevel(3))
                        )
                    {
                        battle_num += level * 0.025F;
                    }
                }
                else if (i == 5)
                {
                    if (0 < p2.NowStatus.GetElementLevel(4))
                    {
                        battle_num += level * 0.05f;
                    }
                    else if (
                        (0 < p2.NowStatus.GetElementLevel(1)) ||
                        (0 < p2.NowStatus.GetElementLevel(2)) ||
                        (0 < p2.NowStatus.GetElementLevel(3))
                        )
                    {
                        battle_num += level * 0.025F;
                    }
                }
            }
        }
        if (0 < battle_num)
        {
            m_Attr = true;
        }

        battle_num += 1;
        return battle_num;
    }



    /// <summary>
    /// Tries to put the bad state named by p1.SupportPattern on u2 and returns whether it landed; a
    /// pattern of 0 never applies. The roll is an integer from 0 to 99, and the chance is
    /// Probability minus the target's Resistance, floored at 0. Example: Probability 60 and
    /// Resistance 20 give 40, which lands on rolls 0 to 40, 41 of 100. Because the test is &gt;=,
    /// even a chance of 0 lands on a roll of 0.
    /// </summary>
    public static bool BadStatus(Skill p1, Unit u2)
    {
        float rand;
        float prop;
        if (p1.SupportPattern == 0)
        {
            return false;
        }

        rand = UnityEngine.Random.Range(0, 100);
        prop = p1.Probability - u2.NowStatus.Resistance;
        if (0 > prop)
        {
            prop = 0;
        }

        if (prop >= rand)
        {
            // These three patterns also apply the skill's stat slots through StatusChange with on
            // set, so StatusChange does not roll a second time.
            switch (p1.SupportPattern)
            {
                case (int)Special.STATUSCHANGE.UP_DOWN_ALL:
                    StatusChange(p1, u2, true);
                    break;
                case (int)Special.STATUSCHANGE.UP_DOWN_MIDN:
                    StatusChange(p1, u2, true);
                    break;
                case (int)Special.STATUSCHANGE.UP_DOWN_HP:
                    // If the target already has this state, nothing changes and the state's timer
                    // is not refreshed.
                    if (u2.NowStatus.GetBadState((int)Special.STATUSCHANGE.UP_DOWN_HP))
                    {
                        return false;
                    }
                    StatusChange(p1, u2, true);
                    break;
            }
            // The state flag and its duration are set whether or not a stat change was made, with
            // SupportPattern used directly as the bad-state index.
            u2.NowStatus.SetBadState(p1.SupportPattern, true);
            u2.NowStatus.SetBadStateTime(p1.SupportPattern, p1.Time);
            return true;
        }
        return false;
    }


    /// <summary>
    /// Tries to put the good state SupportPattern - 100 on u2; Resistance plays no part. It uses
    /// the same integer roll as BadStatus, so Probability 30 lands on rolls 0 to 30. It returns
    /// true whenever the roll lands, whether or not any stat change follows.
    /// </summary>
    public static bool GoodStatus(Skill p1, Unit u2)
    {
        float rand;
        int type;

        if (p1.SupportPattern == 0)
        {
            return false;
        }
        rand = UnityEngine.Random.Range(0, 100);
        if (p1.Probability >= rand)
        {
            // The state and its timer are set before the stat changes below. Patterns not listed
            // in the switch set the state only.
            u2.NowStatus.SetGoodState(p1.SupportPattern - 100, true);
            u2.NowStatus.SetGoodStateTime(p1.SupportPattern - 100, p1.Time);

            type = p1.SupportPattern - 100;

            switch (type)
            {
                case (int)Special.STATUSCHANGE.BUFF_MIGN:
                    StatusChange(p1, u2, true);
                    break;
                case (int)Special.STATUSCHANGE.BUFF_MPSHPDW:
                    StatusChange(p1, u2, true);
                    break;
                case (int)Special.STATUSCHANGE.BUFF_MPS:
                    StatusChange(p1, u2, true);
                    break;
                // These cases call StatusChange without on, so StatusChange makes a second,
                // independent roll against the same Probability. Both rolls must land for the stat
                // change, while the state is already set by the first roll alone.
                case (int)Special.STATUSCHANGE.BUFF_MIGN_DEBUFF:
                    StatusChange(p1, u2);
                    break;
                case (int)Special.STATUSCHANGE.BUFF_MPS_DEBUFF:
                    StatusChange(p1, u2);
                    break;
                case (int)Special.STATUSCHANGE.BUFF_ATTACK:
                    StatusChange(p1, u2);
                    break;
                case (int)Special.STATUSCHANGE.BUFF_DEFENSE:
                    StatusChange(p1, u2);
                    break;
                case (int)Special.STATUSCHANGE.BUFF_HP:
                    StatusChange(p1, u2);
                    break;
                case (int)Special.STATUSCHANGE.BUFF_REVENGE:
                    StatusChange(p1, u2);
                    break;
            }

            return true;
        }

        return false;
    }


    /// <summary>
    /// Turns each slot of skill p1 into a stat change on u2 and records it with SetStatusChangeAdd
    /// under the skill's SupportPattern, the slot case and Time. It returns true if any record call
    /// returned true. When on is false it first rolls 0 to 99 and gives up if Probability is below
    /// the roll. For most cases the change, back, is clamped so that the current value plus back
    /// stays within [min, max] for that case, and a zero change is skipped.
    /// </summary>
    public static bool StatusChange(Skill p1, Unit u2, bool on = false)
    {
        float back = 0;
        float num = 0;
        float max = 1.0f;
        float min = 0.0f;
        bool change_flg = false;
        if (on == false)
        {
            float rand = UnityEngine.Random.Range(0, 100);
            if (p1.Probability < rand)
            {
                return false;
            }
        }
        // For each slot, num starts as param / 100, and max and min are fetched for the slot's
        // case before the switch. Some cases use them as ratios of a base value, others as
        // absolute limits.
        for (int i = 0; i < Skill.PARAM_MAX; i++)
        {
            num = p1.GetParam(i) * 0.01f;
            max = BattleData.GetStatusChangeMax(p1.GetParamCase(i));
            min = BattleData.GetStatusChangeMin(p1.GetParamCase(i));
            switch (p1.GetParamCase(i))
            {
                // ENTUBE sets back to param minus the unit's base value, NORMAL to that percentage
                // of the base, and AMOUNT to the param itself. The limits are ratios of base
                // maximum HP. The attack, defense and move speed cases below follow the same
                // shape.
                case (int)Special.STATUSCHANGE.MAXIMUM_HP:
                    if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        back = p1.GetParam(i) - u2.Parameter.MaxHitPoint;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        back = u2.Parameter.MaxHitPoint * num;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        back = p1.GetParam(i);
                    }
                    max *= u2.Parameter.MaxHitPoint;
                    min *= u2.Parameter.MaxHitPoint;

                    num = u2.NowStatus.MaxHitPoint + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.MaxHitPoint;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.MaxHitPoint;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                // Example: base attack 100, current attack 110 and NORMAL param 20 give back 20
                // and a target of 130. With a max ratio of 1.25 the cap is 125, so back is cut to
                // 15.
                case (int)Special.STATUSCHANGE.ATTACK_POWER:
                    if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        back = p1.GetParam(i) - u2.Parameter.Attack;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        back = u2.Parameter.Attack * num;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        back = p1.GetParam(i);
                    }
                    max *= u2.Parameter.Attack;
                    min *= u2.Parameter.Attack;

                    num = u2.NowStatus.Attack + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.Attack;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.Attack;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                case (int)Special.STATUSCHANGE.DEFENSE_POWER_POSITIVE:
                    if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        back = p1.GetParam(i) - u2.Parameter.Defense;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        back = u2.Parameter.Defense * num;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        back = p1.GetParam(i);
                    }
                    max *= u2.Parameter.Defense;
                    min *= u2.Parameter.Defense;

                    num = u2.NowStatus.Defense + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.Defense;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.Defense;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                case (int)Special.STATUSCHANGE.MOVE_SPEED_POSITIVE:
                    if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        back = p1.GetParam(i) - u2.Parameter.MoveSpeed;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        back = u2.Parameter.MoveSpeed;
                        back *= num;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        back = p1.GetParam(i);
                    }
                    max *= u2.Parameter.MoveSpeed;
                    min *= u2.Parameter.MoveSpeed;

                    num = u2.NowStatus.MoveSpeed + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.MoveSpeed;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.MoveSpeed;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                // Here NORMAL and AMOUNT both use param / 100 and ENTUBE uses param - 1. max and
                // min are absolute limits on ActionSpeed rather than ratios.
                case (int)Special.STATUSCHANGE.ACT_NUM_POSITIVE:
                    if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        back = p1.GetParam(i) - 1;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        back = num;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        back = num;
                    }

                    num = u2.NowStatus.ActionSpeed + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.ActionSpeed;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.ActionSpeed;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                // This case has no clamp and no zero check. The value is truncated to a whole
                // number and always passed on to the record call.
                case (int)Special.STATUSCHANGE.MAXIMUM_HP_DOWN:
                    if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        back = (int)p1.GetParam(i);
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        back = (int)(u2.NowStatus.MaxHitPoint * num);
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        back = (int)p1.GetParam(i);
                    }
                    break;
                // Resistance, and DamageCut below, take their current value as the base for NORMAL
                // and clamp against absolute limits.
                case (int)Special.STATUSCHANGE.RESISTANCE_POSITIVE:
                    if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        back = p1.GetParam(i) - u2.NowStatus.Resistance;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        back = u2.NowStatus.Resistance * num;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        back = p1.GetParam(i);
                    }
                    num = u2.NowStatus.Resistance + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.Resistance;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.Resistance;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                // Size changes by plus or minus num with even odds (rolls 0 to 49 shrink), clamped
                // to absolute limits. Attack then changes by the same fraction of current attack,
                // clamped by the same ratios applied to base attack, and is recorded under
                // ATTACK_POWER. The size change itself is recorded after the switch. Example: num
                // 0.1 and a roll of 70 grow size by 0.1 and attack 200 by 20.
                case (int)Special.STATUSCHANGE.UNIT_SIZE_POSITIVE:
                    int size = UnityEngine.Random.Range(0, 100);
                    if (50 > size)
                    {
                        back = -num;
                    }
                    else
                    {
                        back = num;
                    }
                    num = u2.NowStatus.UnitSize + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.UnitSize;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.UnitSize;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    float back2 = u2.NowStatus.Attack * (1 + back) - u2.NowStatus.Attack;
                    num = u2.NowStatus.Attack + back2;
                    max *= u2.Parameter.Attack;
                    min *= u2.Parameter.Attack;
                    if (max < num)
                    {
                        back2 = max - u2.NowStatus.Attack;
                    }
                    else if (min > num)
                    {
                        back2 = min - u2.NowStatus.Attack;
                    }
                    if (0 != back2)
                    {
                        u2.NowStatus.SetStatusChangeAdd(p1.SupportPattern,
                           (int)Special.STATUSCHANGE.ATTACK_POWER, p1.Time, back2);
                    }
                    break;
                case (int)Special.STATUSCHANGE.DAMAGE_CUT_POSITIVE:
                    if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        back = p1.GetParam(i) - u2.NowStatus.DamageCut;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        back = u2.NowStatus.DamageCut * num;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        back = p1.GetParam(i);
                    }
                    num = u2.NowStatus.DamageCut + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.DamageCut;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.DamageCut;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                // The gauge is changed at once through SpecialSkillGaugeAdd, or set directly for
                // ENTUBE, which skips the stock conversion. Nothing is recorded, so this slot
                // never makes the method return true.
                case (int)Special.STATUSCHANGE.SP_GAUGE:
                    if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        u2.NowStatus.SpGauge = p1.GetParam(i);
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        SpecialSkillGaugeAdd(u2, u2.NowStatus.SpGauge * num);
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        SpecialSkillGaugeAdd(u2, p1.GetParam(i));
                    }
                    continue;
                // Unlike the other ratio cases, the limits here scale with the current charge, and
                // NORMAL takes its percentage of the base SpGauge.
                case (int)Special.STATUSCHANGE.SP_GAUGE_CHARGE:
                    if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        back = p1.GetParam(i) - u2.NowStatus.SpGaugecharge;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        back = u2.Parameter.SpGauge * num;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        back = p1.GetParam(i);
                    }
                    num = u2.NowStatus.SpGaugecharge + back;
                    max *= u2.NowStatus.SpGaugecharge;
                    min *= u2.NowStatus.SpGaugecharge;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.SpGaugecharge;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.SpGaugecharge;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                // SP_DAMAGE, CRITICAL and CRITICAL_DAMAGE treat NORMAL and AMOUNT alike as param /
                // 100 and clamp against absolute limits; ENTUBE moves the value to param. Example:
                // AMOUNT param 5 adds 0.05 before clamping.
                case (int)Special.STATUSCHANGE.SP_DAMAGE:
                    if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        back = p1.GetParam(i) - u2.NowStatus.SpDamage;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        back = num;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        back = num;
                    }
                    num = u2.NowStatus.SpDamage + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.SpDamage;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.SpDamage;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                case (int)Special.STATUSCHANGE.CRITICAL:
                    if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        back = p1.GetParam(i) - u2.NowStatus.Critical;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        back = num;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        back = num;
                    }
                    num = u2.NowStatus.Critical + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.Critical;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.Critical;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                case (int)Special.STATUSCHANGE.CRITICAL_DAMAGE:
                    if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        back = p1.GetParam(i) - u2.NowStatus.CriticalDamage;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        back = num;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        back = num;
                    }
                    num = u2.NowStatus.CriticalDamage + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.CriticalDamage;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.CriticalDamage;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                // The change is param / 100 with no clamp.
                case (int)Special.STATUSCHANGE.MP:
                    back = num;
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                case (int)Special.STATUSCHANGE.ATTACK_POWER_NEGATIVE:
                    if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        back = p1.GetParam(i) - u2.Parameter.Attack;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        back = u2.Parameter.Attack * num;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        back = p1.GetParam(i);
                    }
                    max *= u2.Parameter.Attack;
                    min *= u2.Parameter.Attack;

                    num = u2.NowStatus.Attack + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.Attack;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.Attack;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                // Poison, regen, holy and happiness amounts take their limits as ratios of current
                // maximum HP, and NORMAL is a percentage of current maximum HP. Example: max HP
                // 400 with NORMAL param 5 gives 20.
                case (int)Special.STATUSCHANGE.POISON_HP:
                    if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        back = p1.GetParam(i) - u2.NowStatus.PosionHp;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        back = u2.NowStatus.MaxHitPoint * num;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        back = p1.GetParam(i);
                    }
                    max = u2.NowStatus.MaxHitPoint * max;
                    min = u2.NowStatus.MaxHitPoint * min;
                    num = u2.NowStatus.PosionHp + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.PosionHp;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.PosionHp;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                case (int)Special.STATUSCHANGE.REGEN_HP:
                    if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        back = p1.GetParam(i) - u2.NowStatus.RegenHp;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        back = u2.NowStatus.MaxHitPoint * num;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        back = p1.GetParam(i);
                    }
                    max = u2.NowStatus.MaxHitPoint * max;
                    min = u2.NowStatus.MaxHitPoint * min;
                    num = u2.NowStatus.RegenHp + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.RegenHp;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.RegenHp;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                case (int)Special.STATUSCHANGE.HOLY_HP:
                    if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        back = p1.GetParam(i) - u2.NowStatus.HolyHp;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        back = u2.NowStatus.MaxHitPoint * num;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        back = p1.GetParam(i);
                    }
                    max = u2.NowStatus.MaxHitPoint * max;
                    min = u2.NowStatus.MaxHitPoint * min;
                    num = u2.NowStatus.HolyHp + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.HolyHp;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.HolyHp;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                case (int)Special.STATUSCHANGE.HAPPINESS_HP:
                    if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_ENTUBE)
                    {
                        back = p1.GetParam(i) - u2.NowStatus.HappinessHp;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_NORMAL)
                    {
                        back = u2.NowStatus.MaxHitPoint * num;
                    }
                    else if (p1.GetParamPatten(i) == Skill.PARAM_PATTEN_AMOUNT)
                    {
                        back = p1.GetParam(i);
                    }
                    max = u2.NowStatus.MaxHitPoint * max;
                    min = u2.NowStatus.MaxHitPoint * min;
                    num = u2.NowStatus.HappinessHp + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.HappinessHp;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.HappinessHp;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                // The change is param / 100, clamped to absolute limits.
                case (int)Special.STATUSCHANGE.RIES_HP:
                    back = num;
                    num = u2.NowStatus.RiesHp + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.RiesHp;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.RiesHp;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                // The raw param, not a percentage, is clamped to absolute limits.
                case (int)Special.STATUSCHANGE.GAIN_SP:
                    back = p1.GetParam(i);

                    num = u2.NowStatus.GainSp + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.GainSp;
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.GainSp;
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                // A unit without this element level is skipped; otherwise the raw param is added
                // within absolute limits. The other single-element cases read levels 2 to 5 the
                // same way.
                case (int)Special.STATUSCHANGE.ATTRIBUTE_ADD_FIRE:
                    if (0 == u2.NowStatus.GetElementLevel(1))
                    {
                        continue;
                    }
                    back = p1.GetParam(i);

                    num = u2.NowStatus.GetElementLevel(1) + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.GetElementLevel(1);
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.GetElementLevel(1);
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                case (int)Special.STATUSCHANGE.ATTRIBUTE_ADD_WATER:
                    if (0 == u2.NowStatus.GetElementLevel(2))
                    {
                        continue;
                    }
                    back = p1.GetParam(i);

                    num = u2.NowStatus.GetElementLevel(2) + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.GetElementLevel(2);
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.GetElementLevel(2);
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                case (int)Special.STATUSCHANGE.ATTRIBUTE_ADD_EARTH:
                    if (0 == u2.NowStatus.GetElementLevel(3))
                    {
                        continue;
                    }
                    back = p1.GetParam(i);

                    num = u2.NowStatus.GetElementLevel(3) + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.GetElementLevel(3);
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.GetElementLevel(3);
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                case (int)Special.STATUSCHANGE.ATTRIBUTE_ADD_WIND:
                    if (0 == u2.NowStatus.GetElementLevel(4))
                    {
                        continue;
                    }
                    back = p1.GetParam(i);

                    num = u2.NowStatus.GetElementLevel(4) + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.GetElementLevel(4);
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.GetElementLevel(4);
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                case (int)Special.STATUSCHANGE.ATTRIBUTE_ADD_LIGHT:
                    if (0 == u2.NowStatus.GetElementLevel(5))
                    {
                        continue;
                    }
                    back = p1.GetParam(i);

                    num = u2.NowStatus.GetElementLevel(5) + back;
                    if (max < num)
                    {
                        back = max - u2.NowStatus.GetElementLevel(5);
                    }
                    else if (min > num)
                    {
                        back = min - u2.NowStatus.GetElementLevel(5);
                    }
                    if (0 == back)
                    {
                        continue;
                    }
                    break;
                case (int)Special.STATUSCHANGE.ATTRIBUTE_ADD_DARKNESS:
                    // This case raises each of elements 1 to 3 the unit already has, and never 4
                    // or 5. Each raise is clamped on its own and recorded under that element's
                    // ATTRIBUTE_ADD_* case.
                    for (int j = 1; j < 6; j++)
                    {
                        if (j == 4)
                        {
                            continue;
                        }
                        if (j == 5)
                        {
                            continue;
                        }
                        if (0 == u2.NowStatus.GetElementLevel(j))
                        {
                            continue;
                        }
                        back = p1.GetParam(i);

                        num = u2.NowStatus.GetElementLevel(j) + back;
                        if (max < num)
                        {
                            back = max - u2.NowStatus.GetElementLevel(j);
                        }
                        else if (min > num)
                        {
                            back = min - u2.NowStatus.GetElementLevel(j);
                        }
                        if (0 == back)
                        {
                            continue;
                        }
                        if (u2.NowStatus.SetStatusChangeAdd(p1.SupportPattern,
                                (int)Special.STATUSCHANGE.ATTRIBUTE_ADD_FIRE + j - 1, p1.Time, back))
                        {
                            change_flg = true;
                        }
                    }
                    // The continue skips the shared record below, since each raised element was
                    // already recorded inside the loop.
                    continue;
                // Cases not listed above leave the slot without any change.
                default:
                    continue;
            }

            // Reached only by cases that end with break, each recording its single change under
            // the slot's own case.
            if (u2.NowStatus.SetStatusChangeAdd(p1.SupportPattern,
                    p1.GetParamCase(i), p1.Time, back))
            {
                change_flg = true;
            }
        }
        if (change_flg)
        {
            return true;
        }
        return false;
    }
}
