/// <summary>
/// Marks a type that a SorterBase can sort.
/// </summary>
public interface ISortable
{
}
