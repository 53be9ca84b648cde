/*
 * Sorts unit arrays for the unit list. TargetField picks one of nine Field values and
 * SortDirection picks ascending or descending. The two String properties return Japanese labels
 * for those choices. Sort copies the input array, sorts the copy with the comparer for the field,
 * and negates that comparer for descending order. Most comparers format a key and its tie-breakers
 * (job, code, level) into fixed-width strings and compare the strings; Date compares CreatedAt
 * directly.
 */
using System;

using UnityEngine;
using Belrador.System.Exception;

public class UnitSorter : SorterBase<Unit> {
    /// <summary>
    /// Values start at 1, so the int default 0 matches no Field and makes SortFieldString and Sort
    /// throw ApplicationError.
    /// </summary>
    public enum Field {
        Rarity = 1,       // レア度
        Date,             // 入手順
        Cost,             // コスト
        Level,            // レベル
        HP,               // HP
        Attack,           // 攻撃力
        Job,              // 職業
        ElementType,      // 属性
        Party,            // 編成順
    }

    public override string SortFieldString {
        get {
            switch ((Field)TargetField) {
            case Field.Rarity:
                return "レア度";

            case Field.Date:
                return "入手順";

            case Field.Cost:
                return "コスト";

            case Field.Level:
                return "レベル";

            case Field.HP:
                return "HP";

            case Field.Attack:
                return "攻撃力";

            case Field.Job:
                return "職業";

            case Field.ElementType:
                return "属性";

            case Field.Party:
                return "編成順";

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

    // ユニットをソートして返却
    public override Unit[] Sort(Unit[] original) {
        // Only the array is copied: the caller's array keeps its order, and both arrays refer to
        // the same Unit objects.
        var sortedUnit = new Unit[original.Length];
        Array.Copy(original, sortedUnit, original.Length);
        Comparison<Unit> compareFunc = null;

        switch ((Field)TargetField) {
        case Field.Rarity:
            compareFunc = CompareByRarity;
            break;

        case Field.Date:
            compareFunc = CompareByDate;
            break;

        case Field.Cost:
            compareFunc = CompareByCost;
            break;

        case Field.Level:
            compareFunc = CompareByLevel;
            break;

        case Field.HP:
            compareFunc = CompareByHp;
            break;

        case Field.Attack:
            compareFunc = CompareByAttack;
            break;

        case Field.Job:
            compareFunc = CompareByJob;
            break;

        case Field.ElementType:
            compareFunc = CompareByElement;
            break;

        case Field.Party:
            compareFunc = CompareByParty;
            break;

        default:
            throw new ApplicationError("未定義のソートフィールド：" + TargetField);
        }

        // Any direction other than DESC, including an undefined one, sorts ascending here,
        // although SortDirString would throw for an undefined one.
        if (SortDirection == (int)Sorter.Direction.DESC) {
            // Negating reverses the whole composite key, so the tie-breakers such as job, code and
            // level also run descending.
            Array.Sort(sortedUnit, (a, b) => { return compareFunc(a, b) * -1; });
        } else {
            Array.Sort(sortedUnit, compareFunc);
        }
        return sortedUnit;
    }

    // ユニットのレア度比較
    private int CompareByRarity(Unit a, Unit b) {
        // Numbers are zero-padded to fixed widths so that text order matches number order for
        // same-width digits. Rarity 5 becomes "05" and comes before "12". The key order is rarity,
        // job, code, element and level, and {2,14} right-aligns the code in 14 characters.
        string va = string.Format("{0:00}_{1:00}_{2,14}_{3:00}_{4:0000}", a.MstUnit.Rarity, a.MstUnit.Job, a.Code, a.MstUnit.ElementType, a.Level);
        string vb = string.Format("{0:00}_{1:00}_{2,14}_{3:00}_{4:0000}", b.MstUnit.Rarity, b.MstUnit.Job, b.Code, b.MstUnit.ElementType, b.Level);
        // string.CompareTo uses the current culture's comparison rules.
        return va.CompareTo(vb);
    }

    // ユニットの入手順比較
    private int CompareByDate(Unit a, Unit b) {
        return a.CreatedAt.CompareTo(b.CreatedAt);
    }

    // ユニットのコスト比較
    private int CompareByCost(Unit a, Unit b) {
        // Cost is padded to three digits, so costs from 0 to 999 order numerically; ties fall to
        // job, code and then level.
        string va = string.Format("{0:000}_{1:00}_{2,14}_{3:0000}", a.MstUnit.Cost, a.MstUnit.Job, a.Code, a.Level);
        string vb = string.Format("{0:000}_{1:00}_{2,14}_{3:0000}", b.MstUnit.Cost, b.MstUnit.Job, b.Code, b.Level);
        return va.CompareTo(vb);
    }

    // ユニットのレベル比較
    private int CompareByLevel(Unit a, Unit b) {
        // Level leads with four digits, followed by job and code; level 7 gives "0007".
        string va = string.Format("{0:0000}_{1:00}_{2,14}", a.Level, a.MstUnit.Job, a.Code);
        string vb = string.Format("{0:0000}_{1:00}_{2,14}", b.Level, b.MstUnit.Job, b.Code);
        return va.CompareTo(vb);
    }

    // ユニットのHP比較
    private int CompareByHp(Unit a, Unit b) {
        // Seven digits keep maximum HP values up to 9,999,999 in numeric order; ties fall to job
        // and code.
        string va = string.Format("{0:0000000}_{1:00}_{2,14}", a.Parameter.MaxHitPoint, a.MstUnit.Job, a.Code);
        string vb = string.Format("{0:0000000}_{1:00}_{2,14}", b.Parameter.MaxHitPoint, b.MstUnit.Job, b.Code);
        return va.CompareTo(vb);
    }

    // ユニットの攻撃力比較
    private int CompareByAttack(Unit a, Unit b) {
        // Same layout as the HP key, using the attack value.
        string va = string.Format("{0:0000000}_{1:00}_{2,14}", a.Parameter.Attack, a.MstUnit.Job, a.Code);
        string vb = string.Format("{0:0000000}_{1:00}_{2,14}", b.Parameter.Attack, b.MstUnit.Job, b.Code);
        return va.CompareTo(vb);
    }

    // 職業で比較
    private int CompareByJob(Unit a, Unit b) {
        // Job leads, followed by code and level; this key has no element part.
        string va = string.Format("{0:00}_{1,14}_{2:0000}", a.MstUnit.Job, a.Code, a.Level);
        string vb = string.Format("{0:00}_{1,14}_{2:0000}", b.MstUnit.Job, b.Code, b.Level);
        return va.CompareTo(vb);
    }

    // 属性で比較
    private int CompareByElement(Unit a, Unit b) {
        // Element leads, followed by job, code and level, using the same widths as the rarity key.
        string va = string.Format("{0:00}_{1:00}_{2,14}_{3:0000}", a.MstUnit.ElementType, a.MstUnit.Job, a.Code, a.Level);
        string vb = string.Format("{0:00}_{1:00}_{2,14}_{3:0000}", b.MstUnit.ElementType, b.MstUnit.Job, b.Code, b.Level);
        return va.CompareTo(vb);
    }

    // 編成順比較
    private int CompareByParty(Unit a, Unit b) {
        // パーティー関係ないユニットは9に変換
        string va = string.Format("{0}_{1}_{2:0000000000}", (a.PartyIndex <= 0 ? 9 : a.PartyIndex), (a.OrderInParty <= 0 ? 9 : a.OrderInParty), a.ID);
        string vb = string.Format("{0}_{1}_{2:0000000000}", (b.PartyIndex <= 0 ? 9 : b.PartyIndex), (b.OrderInParty <= 0 ? 9 : b.OrderInParty), b.ID);
        return va.CompareTo(vb);
    }
}
