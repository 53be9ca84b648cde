/// <summary>
/// Body size of a unit.
/// </summary>
public enum UnitSize
{
    Small,
    Medium,
    Large,
}
