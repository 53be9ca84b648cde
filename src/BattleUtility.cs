public class BattleUtility
{
    // AttributeData.Type of party units (2 and 3 are the offence and defence types Unit.SetParam reads).
    public enum UNIT_TYPE
    {
        NORMAL = 1,
    }
}
