/// <summary>
/// Motions UnitMain plays, as indices of UnitMotion.MOTION.
/// </summary>
public enum MOTION_PATTERN
{
    STADY = 0,
    WALK = 1,
    RUN = 2,
    DOWN = 4,
    BEND_BACKWARD = 5,
    ATTACK_1 = 6,
    ATTACK_2 = 7,
    GARD = 8,
    VICTORY = 10,
    FIND = 11,
    ATTACK_RUN = 14,
    ATTACK_HEAL = 15,
    SPECIAL_SKILL_01 = 16,
    SPECIAL_SKILL_02,
    SPECIAL_SKILL_03,
    SPECIAL_SKILL_04,
    SPECIAL_SKILL_05,
}
