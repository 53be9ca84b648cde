public class UnitMotionManager
{
    // Motions of the story's SD units, as indices of UnitMotion.MOTION.
    public enum MotionName
    {
        STAND_LOOP = 0,
        WALK_LOOP = 1,
        RUN_LOOP = 2,
        STYLE_POSE = 3,
        BLOWN = 5,
        ATTACK = 6,
        GRAD = 8,
        ATTACK_STANDBY = 9,
        VICTORY = 10,
        FIND = 11,
        HIT = 12,
    }
}
