using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;


public class MstPrincessWordDetail {

	public static readonly string PluralName = "MstPrincessWordDetails";
	/// <summary>
	/// Shared placeholder record with empty codes, text "...", order 1, motion type 1, emotion type
	/// 0, a null voice and fluctuation 0; the query methods never return it themselves.
	/// </summary>
	public static readonly MstPrincessWordDetail NULL
		= new MstPrincessWordDetail(string.Empty, string.Empty, "...", 1, 1, 0, null, 0);

	private string mst_princess_word_code;
	private string mst_princess_code;
	private string text;
	private int order;
	private int motion_type;
	private int emotion_type;
	private string voice;
	private int fluctuation;

	#region Table Utility
	/// <summary>
	/// Built once by the static constructor below; CreateTable, DropTable, ImportTable and
	/// FindByCode delegate to it, while FindByWordAndPrincessCode only borrows its TableName.
	/// </summary>
	private static SQLiteTableUtil<MstPrincessWordDetail> m_table;
	static MstPrincessWordDetail() {
		string tableName = "mst_princess_word_details";
		List<SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo> cols = new List<SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo>();
		// Both code columns are flagged as primary key, so a row is identified by the pair of word
		// code and princess code, not by either one alone.
		cols.Add(new SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo { Name = "mst_princess_word_code", ColumnType = SQLiteTableUtil<MstPrincessWordDetail>.ColType.Text, IsPrimaryKey = true });
		cols.Add(new SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo { Name = "mst_princess_code", ColumnType = SQLiteTableUtil<MstPrincessWordDetail>.ColType.Text, IsPrimaryKey = true });
		cols.Add(new SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo { Name = "text", ColumnType = SQLiteTableUtil<MstPrincessWordDetail>.ColType.Text });
		// The column is named order_index although the field is order, so every read below must
		// ask for "order_index" when filling the Order value.
		cols.Add(new SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo { Name = "order_index", ColumnType = SQLiteTableUtil<MstPrincessWordDetail>.ColType.Integer });
		cols.Add(new SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo { Name = "motion_type", ColumnType = SQLiteTableUtil<MstPrincessWordDetail>.ColType.Integer });
		cols.Add(new SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo { Name = "emotion_type", ColumnType = SQLiteTableUtil<MstPrincessWordDetail>.ColType.Integer });
		cols.Add(new SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo { Name = "voice", ColumnType = SQLiteTableUtil<MstPrincessWordDetail>.ColType.Text });
		cols.Add(new SQLiteTableUtil<MstPrincessWordDetail>.ColumnInfo { Name = "fluctuation", ColumnType = SQLiteTableUtil<MstPrincessWordDetail>.ColType.Integer });
		// The column list order here is the same order in which ImportTable builds each row's
		// values, so adding or moving a column means changing both places together.
		m_table = new SQLiteTableUtil<MstPrincessWordDetail>(tableName, cols);

	}

	/// <summary>
	/// Values are stored exactly as passed, with no checks; a null voice is accepted, as NULL
	/// shows.
	/// </summary>
	public MstPrincessWordDetail(string mst_princess_word_code, string mst_princess_code, string text, int order, int motion_type, int emotion_type, string voice, int fluctuation) {
		this.mst_princess_word_code = mst_princess_word_code;
		this.mst_princess_code = mst_princess_code;
		this.text = text;
		this.order = order;
		this.motion_type = motion_type;
		this.emotion_type = emotion_type;
		this.voice = voice;
		this.fluctuation = fluctuation;
	}

	public string MstPrincessWordCode { get { return this.mst_princess_word_code; } }
	public string MstPrincessCode { get { return this.mst_princess_code; } }
	public string Text { get { return this.text; } }
	public int Order { get { return this.order; } }
	public int MotionType { get { return this.motion_type; } }
	public int EmotionType { get { return this.emotion_type; } }
	public string Voice { get { return this.voice; } }
	public int Fluctuation { get { return this.fluctuation; } }

	public override string ToString() {
		return string.Format("[MstPrincessWordDetail: mst_princess_word_code={0}, mst_princess_code={1}, text={2}, order={3}, motion_type={4}, emotion_type={5}, voice={6}, fluctuation={7}]", mst_princess_word_code, mst_princess_code, text, order, motion_type, emotion_type, voice, fluctuation);
	}

	#endregion

	public static void CreateTable() {
		m_table.CreateTable();
	}

	public static void DropTable() {
		m_table.DropTable();
	}

	/// <summary>
	/// Each record is flattened into an object array matching the column list, and progressFunc is
	/// handed straight to the table helper to report import progress.
	/// </summary>
	public static void ImportTable(MstPrincessWordDetail[] masterData, Action<float> progressFunc) {
		m_table.ImportTable(masterData, (mst) => {
			return new object[] { mst.MstPrincessWordCode, mst.MstPrincessCode, mst.Text, mst.Order, mst.MotionType, mst.EmotionType, mst.Voice, mst.fluctuation };
		}, progressFunc);
	}

	/// <summary>
	/// Matches on mst_princess_word_code only, although the key also includes the princess code;
	/// when several princesses share a word code, the row returned is simply the first one the
	/// helper yields.
	/// </summary>
	public static MstPrincessWordDetail FindByCode (string code) {
		return m_table.FindByCode(code, "mst_princess_word_code", (qr) => {
			return new MstPrincessWordDetail(
				SQLiteTableUtil<MstPrincessWordDetail>.GetString(qr, "mst_princess_word_code"),
				SQLiteTableUtil<MstPrincessWordDetail>.GetString(qr, "mst_princess_code"),
				SQLiteTableUtil<MstPrincessWordDetail>.GetString(qr, "text"),
				SQLiteTableUtil<MstPrincessWordDetail>.GetInteger(qr, "order_index"),
				SQLiteTableUtil<MstPrincessWordDetail>.GetInteger(qr, "motion_type"),
				SQLiteTableUtil<MstPrincessWordDetail>.GetInteger(qr, "emotion_type"),
				SQLiteTableUtil<MstPrincessWordDetail>.GetString(qr, "voice"),
				SQLiteTableUtil<MstPrincessWordDetail>.GetInteger(qr, "fluctuation")
			);
		})[0];
	}

	/// <summary>
	/// Looks up one row by the full composite key, with both codes bound to the two ? placeholders
	/// in order, word code first.
	/// </summary>
	public static MstPrincessWordDetail FindByWordAndPrincessCode(string wordCode, string princessCode) {
		var r = SQLiteUtil.Find<MstPrincessWordDetail>(
			$@"SELECT * FROM {m_table.TableName} WHERE mst_princess_word_code = ? AND mst_princess_code = ?",
			new object[] {
				wordCode, princessCode
			},
			qr =>
				new MstPrincessWordDetail(
					SQLiteTableUtil<MstPrincessWordDetail>.GetString(qr, "mst_princess_word_code"),
					SQLiteTableUtil<MstPrincessWordDetail>.GetString(qr, "mst_princess_code"),
					SQLiteTableUtil<MstPrincessWordDetail>.GetString(qr, "text"),
					SQLiteTableUtil<MstPrincessWordDetail>.GetInteger(qr, "order_index"),
					SQLiteTableUtil<MstPrincessWordDetail>.GetInteger(qr, "motion_type"),
					SQLiteTableUtil<MstPrincessWordDetail>.GetInteger(qr, "emotion_type"),
					SQLiteTableUtil<MstPrincessWordDetail>.GetString(qr, "voice"),
					SQLiteTableUtil<MstPrincessWordDetail>.GetInteger(qr, "fluctuation")
				)
		);
		// The array from an empty result has no element 0, so a missing pair throws
		// IndexOutOfRangeException here instead of returning a record.
		return r.ToArray()[0];
	}
}
