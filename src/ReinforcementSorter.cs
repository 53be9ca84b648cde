/*
 * Sorts Reinforcement arrays for a sort UI and supplies the labels for the chosen field and
 * direction. ReinforcementSortField is the inspector component, and its OnValidate copies the enum
 * choice into the integer SortField. Sort copies the input, picks a comparison from TargetField,
 * and sorts the copy, negating each comparison for descending order. Most comparisons build a
 * formatted string key for each element and compare the keys, so the leading number decides first
 * and the later fields break ties.
 */
using System;
using Belrador.System;
using Belrador.System.Exception;

public class ReinforcementSortField : SortFieldBase
{
	public ReinforcementSorter.Field reinforcementSortField;

	/// <summary>
	/// Unity calls this in the editor when the value changes in the inspector, which keeps the
	/// numeric SortField in step with the enum.
	/// </summary>
	void OnValidate()
	{
		SortField = (int)reinforcementSortField;
	}
}

public class ReinforcementSorter : SorterBase<Reinforcement>
{
	/// <summary>
	/// ソートフィールドの列挙型定義
	/// </summary>
	public enum Field
	{
		/// <summary>
		/// These values are the integers stored in TargetField. An integer outside 1 to 7 makes
		/// both SortFieldString and Sort throw ApplicationError.
		/// </summary>
		Rarity = 1,
		Date = 2,
		Level = 3,
		HP = 4,
		Attack = 5,
		Job = 6,
		ElementType = 7
	}

	public override string SortFieldString
	{
		get
		{
			switch ((Field)TargetField)
			{
				case Field.Rarity:
					return "レア度";
				case Field.Date:
					return "プレイ順";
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
				default:
					throw new ApplicationError("未定義のソート対象フィールド："+TargetField);
			}
		}
	}
	
	public override string SortDirString
	{
		get
		{
			switch ((Sorter.Direction)SortDirection)
			{
				case Sorter.Direction.ASC:
					return "昇順";
				case Sorter.Direction.DESC:
					return "降順";
				default:
					throw new ApplicationError("未定義のソート方向："+SortDirection);
			}
		}
	}

	/// <summary>
	/// Set once at the start of each Sort, so every Date comparison measures elapsed time from the
	/// same moment.
	/// </summary>
	DateTime m_now;

	#region ソートメソッド
	public override Reinforcement[] Sort(Reinforcement[] original)
	{
		m_now = ServerDate.Now;
		Reinforcement[] result = new Reinforcement[original.Length];
		// Sorting a copy leaves the order of the caller's array unchanged.
		Array.Copy(original, result, original.Length);
		
		Comparison<Reinforcement> compareFunc = null;
		switch ((Field)TargetField)
		{
			case Field.Rarity:
				compareFunc = CompareByRarity;
				break;
			case Field.Date:
				compareFunc = CompareByDate;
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
			default:
				throw new ApplicationError("未定義のソートフィールド："+TargetField);
		}

		if (SortDirection == (int)Sorter.Direction.DESC)
		{
			// Negating the result reverses the order. Array.Sort is not stable, so elements with
			// equal keys may come out in any order, in either direction.
			Array.Sort(result, (a, b) => compareFunc(a, b)*-1);
		}
		else
		{
			Array.Sort(result, compareFunc);
		}

		return result;
	}

	private int CompareByRarity(Reinforcement a, Reinforcement b)
	{
		// Zero padding makes text order match numeric order: rarity 5 becomes "05", which sorts
		// after "04" and before "10". {3,14} right-aligns the unit code in a 14-character field.
		string strA = string.Format("{0:00}_{1:00}_{2:0}_{3,14}_{4:0000}",
			a.MstUnit.Rarity,
			a.MstUnit.Job,
			a.MstUnit.ElementType,
			a.MstUnitCode,
			a.UnitLv);
		string strB = string.Format("{0:00}_{1:00}_{2:0}_{3,14}_{4:0000}",
			b.MstUnit.Rarity,
			b.MstUnit.Job,
			b.MstUnit.ElementType,
			b.MstUnitCode,
			b.UnitLv);
		return strA.CompareTo(strB);
	}

	private int CompareByDate(Reinforcement a, Reinforcement b)
	{
		// In ascending order, the element with the smaller elapsed time since its last action
		// comes first.
		return a.GetElapsedTimeAtLastAction(m_now).CompareTo(b.GetElapsedTimeAtLastAction(m_now));
	}

	private int CompareByLevel(Reinforcement a, Reinforcement b)
	{
		string strA = string.Format("{0:0000}_{1:00}_{2:0}_{3,14}_{4:0000}",
			a.UnitLv,
			a.MstUnit.Job,
			a.MstUnit.ElementType,
			a.MstUnitCode,
			a.UnitLv);
		string strB = string.Format("{0:0000}_{1:00}_{2:0}_{3,14}_{4:0000}",
			b.UnitLv,
			b.MstUnit.Job,
			b.MstUnit.ElementType,
			b.MstUnitCode,
			b.UnitLv);
		return strA.CompareTo(strB);
	}

	private int CompareByHp(Reinforcement a, Reinforcement b)
	{
		// Seven-digit padding turns HP 850 into "0000850", which sorts before "0001200".
		string strA = string.Format("{0:0000000}_{1:00}_{2:0}_{3,14}_{4:0000}",
			a.Hp,
			a.MstUnit.Job,
			a.MstUnit.ElementType,
			a.MstUnitCode,
			a.UnitLv);
		string strB = string.Format("{0:0000000}_{1:00}_{2:0}_{3,14}_{4:0000}",
			b.Hp,
			b.MstUnit.Job,
			b.MstUnit.ElementType,
			b.MstUnitCode,
			b.UnitLv);
		return strA.CompareTo(strB);
	}

	private int CompareByAttack(Reinforcement a, Reinforcement b)
	{
		string strA = string.Format("{0:0000000}_{1:00}_{2:0}_{3,14}_{4:0000}",
			a.Attack,
			a.MstUnit.Job,
			a.MstUnit.ElementType,
			a.MstUnitCode,
			a.UnitLv);
		string strB = string.Format("{0:0000000}_{1:00}_{2:0}_{3,14}_{4:0000}",
			b.Attack,
			b.MstUnit.Job,
			b.MstUnit.ElementType,
			b.MstUnitCode,
			b.UnitLv);
		return strA.CompareTo(strB);
	}

	private int CompareByJob(Reinforcement a, Reinforcement b)
	{
		// In this key job leads, followed by element type, unit code and level.
		string strA = string.Format("{0:00}_{1:0}_{2,14}_{3:0000}",
			a.MstUnit.Job,
			a.MstUnit.ElementType,
			a.MstUnitCode,
			a.UnitLv);
		string strB = string.Format("{0:00}_{1:0}_{2,14}_{3:0000}",
			b.MstUnit.Job,
			b.MstUnit.ElementType,
			b.MstUnitCode,
			b.UnitLv);
		return strA.CompareTo(strB);
	}

	private int CompareByElement(Reinforcement a, Reinforcement b)
	{
		// In this key element type leads, padded to two digits, followed by job, unit code and
		// level.
		string strA = string.Format("{0:00}_{1:00}_{2,14}_{3:0000}",
			a.MstUnit.ElementType,
			a.MstUnit.Job,
			a.MstUnitCode,
			a.UnitLv);
		string strB = string.Format("{0:00}_{1:00}_{2,14}_{3:0000}",
			b.MstUnit.ElementType,
			b.MstUnit.Job,
			b.MstUnitCode,
			b.UnitLv);
		return strA.CompareTo(strB);
	}
	#endregion
}
