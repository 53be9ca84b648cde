/// <summary>
/// Binds the generic sorter UI base to Reinforcement items, ReinforcementSorter and
/// ReinforcementSortField, and adds no members of its own.
/// </summary>
public class ReinforcementSorterMain : SorterMainBase<Reinforcement, ReinforcementSorter, ReinforcementSortField>
{
}
