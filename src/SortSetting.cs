/*
 * Keeps the sort field and direction last chosen in the unit, weapon and reinforcement lists as
 * six integer AppConfig settings, each with its own key and default; Reset deletes all six stored
 * values.
 */
using Belrador.System;

/// <summary>
/// The sort field and direction last chosen in each list.
/// </summary>
public static class SortSetting
{
	public static AppConfig<int> UnitListSortField = new AppConfig<int>("SortSetting.UnitList.Field", (int)UnitSorter.Field.Rarity, "ユニット一覧のソート項目");
	public static AppConfig<int> UnitListSortDir = new AppConfig<int>("SortSetting.UnitList.Dir", (int)Sorter.Direction.DESC, "ユニット一覧のソート順");
	public static AppConfig<int> WeaponListSortField = new AppConfig<int>("SortSetting.WeaponList.Field", 1, "武器一覧のソート項目");
	public static AppConfig<int> WeaponListSortDir = new AppConfig<int>("SortSetting.WeaponList.Dir", (int)Sorter.Direction.DESC, "武器一覧のソート順");
	public static AppConfig<int> ReinforcementListSortField = new AppConfig<int>("SortSetting.ReinforcementList.Field", (int)ReinforcementSorter.Field.Rarity, "援軍一覧のソート項目");
	public static AppConfig<int> ReinforcementListSortDir = new AppConfig<int>("SortSetting.ReinforcementList.Dir", (int)Sorter.Direction.DESC, "援軍一覧のソート順");

	public static void Reset()
	{
		// Reset lists every setting declared here, so a new setting needs its own Delete call here
		// too.
		UnitListSortField.Delete();
		UnitListSortDir.Delete();
		WeaponListSortField.Delete();
		WeaponListSortDir.Delete();
		ReinforcementListSortField.Delete();
		ReinforcementListSortDir.Delete();
	}
}
