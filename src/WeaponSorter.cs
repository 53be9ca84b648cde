/*
 * Sorts weapons for the sort dialog by the field and direction held in SorterBase (TargetField,
 * SortDirection), and gives their Japanese labels. Sort copies the input and picks one comparison
 * for the chosen field. It then negates that comparison for descending order. A field or direction
 * outside the enums throws ApplicationError.
 */
using System;
using Belrador.System.Exception;

public class WeaponSorter : SorterBase<Weapon> {
    /// <summary>
    /// Values start at 1 and are saved as ints in SortSetting, so reordering them changes saved
    /// choices.
    /// </summary>
    public enum Field {
        Rarity = 1,       // レア度
        Date,             // 入手順
        Level,            // レベル
        Attack,           // 攻撃力
        Job,              // 職業
        ElementType,      // 属性
    }

    public override string SortFieldString {
        get {
            switch ((Field)TargetField) {
            case Field.Rarity:
                return "レア度";
            case Field.Date:
                return "入手順";
            case Field.Level:
                return "レベル";
            case Field.Attack:
                return "攻撃力";
            case Field.Job:
                return "職業";
            case Field.ElementType:
                return "属性";
            default:
                throw new ApplicationError("未定義のソート対象フィールド：" + TargetField);
            }
        }
    }

    public override string SortDirString {
        get {
            switch ((Sorter.Direction)SortDirection) {
            case Sorter.Direction.ASC:
                return "昇順";
            case Sorter.Direction.DESC:
                return "降順";
            default:
                throw new ApplicationError("未定義のソート方向：" + SortDirection);
            }
        }
    }

    // 武器をソートして返却
    public override Weapon[] Sort(Weapon[] original) {
        // Sorting a copy leaves the caller's array order unchanged. The Weapon objects themselves
        // are shared, not cloned.
        var sorted = new Weapon[original.Length];
        Array.Copy(original, sorted, original.Length);
        Comparison<Weapon> compareFunc = null;

        // Zero-padded string keys, ties broken by job, code and level as in UnitSorter.
        switch ((Field)TargetField) {
        case Field.Rarity:
            compareFunc = (a, b) => Key(a.Rarity, a).CompareTo(Key(b.Rarity, b));
            break;
        case Field.Date:
            // No tie-break here, and Array.Sort is not stable, so weapons taken at the same time
            // may come out in any order.
            compareFunc = (a, b) => a.TakenAt.CompareTo(b.TakenAt);
            break;
        case Field.Level:
            compareFunc = (a, b) => Key(a.Level, a).CompareTo(Key(b.Level, b));
            break;
        case Field.Attack:
            compareFunc = (a, b) => Key(a.Attack, a).CompareTo(Key(b.Attack, b));
            break;
        case Field.Job:
            compareFunc = (a, b) => Key(a.Job, a).CompareTo(Key(b.Job, b));
            break;
        case Field.ElementType:
            compareFunc = (a, b) => Key(a.ElementType, a).CompareTo(Key(b.ElementType, b));
            break;
        default:
            throw new ApplicationError("未定義のソートフィールド：" + TargetField);
        }

        if (SortDirection == (int)Sorter.Direction.DESC) {
            // Negation reverses the tie-breaks too. For example, among equal rarities, higher jobs
            // come first.
            Array.Sort(sorted, (a, b) => compareFunc(a, b) * -1);
        } else {
            Array.Sort(sorted, compareFunc);
        }
        return sorted;
    }

    private static string Key(int value, Weapon w) {
        // Compares as strings, so numeric order holds only while the value fits 7 digits and the
        // job fits 2, both not negative. For example, value 4, job 2 and level 15 give
        // "0000004_02_" then the code right-aligned in 14 characters, then "_0015".
        return string.Format("{0:0000000}_{1:00}_{2,14}_{3:0000}", value, w.Job, w.Code, w.Level);
    }
}
