// 武器一覧のソートダイアログ
public class WeaponSorterMain : SorterMainBase<Weapon, WeaponSorter, WeaponSortField> {
}
