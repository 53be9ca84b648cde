/// <summary>
/// Sorter defines the direction codes ASC = 1 and DESC = 2; SorterBase&lt;T&gt; adds integer field
/// and direction settings, an array Sort, and display strings.
/// </summary>
public abstract class Sorter
{
    public enum Direction {
        ASC = 1
        , DESC
    }

    protected Sorter()
    {}
}

public abstract class SorterBase<T> : Sorter where T : ISortable
{
    public int TargetField
    { get; set; }

    public int SortDirection
    { get; set; }

    public abstract T[] Sort(T[] o);

    public abstract string SortFieldString
    {get;}
    public abstract string SortDirString
    {get;}
}
