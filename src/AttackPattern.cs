/// <summary>
/// Hit-flag slots and skill targets of UnitMain. Category and SupportCategory are a skill's
/// ActionPattern (DefineList.ACTION_TYPE); Target values are those of DefineList.TARGET_LIST.
/// </summary>
public class AttackPattern
{
    public enum Category
    {
        ATTACK_PATTERN = 0,
        HEALING_PATTERN = 6,
    }

    public enum SupportCategory
    {
        UP_STATUS_PATTERN = 2,
        DEL_STATUS_PATTERN = 3,
        ADD_STATUS_PATTERN = 4,
        BAD_STATUS_PATTERN = 5,
        CURE_PATTERN = 7,
    }

    public enum Target
    {
        PURPOSE = 0,
        ENEMY = 1,
        AREA_TRG_ENEMY = 3,
        AREA_TRG_GIMMICK = 5,
        GIMMICK = 6,
    }
}
