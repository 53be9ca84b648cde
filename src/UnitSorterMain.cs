using UnityEngine;

// ユニット一覧のソートダイアログ
public class UnitSorterMain : SorterMainBase<Unit, UnitSorter, UnitSortField> {
}
