/// <summary>
/// Job type of a unit attribute; Nothing when it has none.
/// </summary>
public enum JobType
{
    Nothing = 0,
}
