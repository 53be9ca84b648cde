/// <summary>
/// Body size of a unit.
/// </summary>
public enum UnitSize
{
    Medium = 1,
}
