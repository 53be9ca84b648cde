using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;


// mst_gacha_campaignテーブル
public class MstGachaCampaign
{
	/// <summary>
	/// One row per campaign step; mst_gacha_code and sequential_id together form the primary key,
	/// so a code can hold several rows.
	/// </summary>
	public static readonly string PluralName = "MstGachaCampaigns";
	private enum GachaCampaignTypeEnum { RateUp = 1, PriceDown = 2 }
	private string mst_gacha_code;
	private int sequential_id;
	private bool available;
	private string name;
	private int gacha_campaign_type;
	private int price;
	private int chain_price;
	private int rarity;
	private double rate_scale;
	private int chain_count;
	private int wday;
	private string period_start_at;
	private string period_end_at;
	private int time_slot_start_hour;
	private int time_slot_end_hour;
	private int lot_count;				// レアリティ抽選回数
	private int lot_times;				// レアリティ抽選アップ倍率
	// table
	private static SQLiteTableUtil<MstGachaCampaign> m_table;

	/**
	 * @param mst_gacha_code
	 * @param sequential_id
	 * @param available
	 * @param name
	 * @param gacha_campaign_type
	 * @param price
	 * @param chain_price
	 * @param rarity
	 * @param rate_scale
	 * @param chain_count
	 * @param wday
	 * @param period_start_at
	 * @param period_end_at
	 * @param time_slot_start_hour
	 * @param time_slot_end_hour
	 */
	public MstGachaCampaign(string mst_gacha_code, int sequential_id, bool available, string name, int gacha_campaign_type, int price, int chain_price, int rarity, double rate_scale, int chain_count, int wday, string period_start_at, string period_end_at, int time_slot_start_hour, int time_slot_end_hour, int lot_count, int lot_times)
	{
		this.mst_gacha_code = mst_gacha_code;
		this.sequential_id = sequential_id;
		this.available = available;
		this.name = name;
		this.gacha_campaign_type = gacha_campaign_type;
		this.price = price;
		this.chain_price = chain_price;
		this.rarity = rarity;
		this.rate_scale = rate_scale;
		this.chain_count = chain_count;
		this.wday = wday;
		this.period_start_at = period_start_at;
		this.period_end_at = period_end_at;
		this.time_slot_start_hour = time_slot_start_hour;
		this.time_slot_end_hour = time_slot_end_hour;
		this.lot_count = lot_count;
		this.lot_times = lot_times;
	}

	/// <summary>
	/// Builds the column list once per type. The order here must match the value array built in
	/// ImportTable, since rows are written by position.
	/// </summary>
	static MstGachaCampaign()
	{
		string tableName = "mst_gacha_campaign";
		List<SQLiteTableUtil<MstGachaCampaign>.ColumnInfo> columns = new List<SQLiteTableUtil<MstGachaCampaign>.ColumnInfo>();
		//                      カラム名,         カラム型,SQLiteTableUtil<MstGachaCampaign>.ColType.Integer, 主キー,  not null
		columns.Add(new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo {Name = "mst_gacha_code", ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Text, IsPrimaryKey = true});
		// Second key column: a duplicate pair of mst_gacha_code and sequential_id in imported data
		// would clash on the composite key.
		columns.Add(new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo {Name = "sequential_id", ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Integer, IsPrimaryKey = true});
		// Stored as an integer; ImportTable converts the bool with BoolToInt and queries match on
		// available = 1.
		columns.Add(new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo {Name = "available", 			 ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Integer});
		columns.Add(new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo {Name = "name", 						 ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Text});
		columns.Add(new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo {Name = "gacha_campaign_type", ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Integer});
		columns.Add(new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo {Name = "price", 					 ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Integer});
		columns.Add(new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo {Name = "chain_price", 			 ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Integer});
		columns.Add(new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo {Name = "rarity", 			 ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Integer});
		// Declared Double; ImportTable writes the value as invariant-culture text, which the REAL
		// column stores as a number.
		columns.Add(new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo {Name = "rate_scale", 				 ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Double});
		columns.Add(new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo {Name = "chain_count", 			 ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Integer});
		columns.Add(new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo {Name = "wday", 							 ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Integer});
		// Start and end are kept as text and compared as strings, so they only order correctly
		// when written in the same ISO 8601 form that ToISO8601 produces.
		columns.Add(new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo {Name = "period_start_at", 		 ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Text});
		columns.Add(new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo {Name = "period_end_at", 		 ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Text});
		columns.Add(new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo {Name = "time_slot_start_hour", ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Integer});
		columns.Add(new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo {Name = "time_slot_end_hour", ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Integer});
		columns.Add(new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo {Name = "lot_count", ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Integer});
		// Must stay the last column, matching Lot_times being last in the import array and the
		// constructor.
		columns.Add(new SQLiteTableUtil<MstGachaCampaign>.ColumnInfo {Name = "lot_times", ColumnType = SQLiteTableUtil<MstGachaCampaign>.ColType.Integer});
		m_table = new SQLiteTableUtil<MstGachaCampaign>(tableName, columns);
	}

	/// <summary>
	/// Gets or sets the mst_gacha_code.
	/// </summary>
	/// <value>The mst_gacha_code.</value>
	public string MstGachaCode {
		get { return this.mst_gacha_code; }
		set { this.mst_gacha_code = value; }
	}
	/// <summary>
	/// Gets or sets the sequential_id.
	/// </summary>
	/// <value>The sequential_id.</value>
	public int SequentialId {
		get { return this.sequential_id; }
		set { this.sequential_id = value; }
	}
	/// <summary>
	/// Gets or sets the available.
	/// </summary>
	/// <value>The available.</value>
	public bool Available {
		get { return this.available; }
		set { this.available = value; }
	}
	/// <summary>
	/// Gets or sets the name.
	/// </summary>
	/// <value>The name.</value>
	public string Name {
		get { return this.name; }
		set { this.name = value; }
	}
	/// <summary>
	/// Gets or sets the gacha campaign type.
	/// </summary>
	/// <value>The gacha campaign type.</value>
	public int GachaCampaignType {
		get { return this.gacha_campaign_type; }
		set { this.gacha_campaign_type = value; }
	}
	/// <summary>
	/// Gets or sets the price.
	/// </summary>
	/// <value>The price.</value>
	public int Price {
		get { return this.price; }
		set { this.price = value; }
	}
	/// <summary>
	/// Gets or sets the chain price.
	/// </summary>
	/// <value>The chain price.</value>
	public int ChainPrice {
		get { return this.chain_price; }
		set { this.chain_price = value; }
	}
	/// <summary>
	/// Gets or sets the rarity.
	/// </summary>
	/// <value>The rarity.</value>
	public int Rarity {
		get { return this.rarity; }
		set { this.rarity = value; }
	}
	/// <summary>
	/// Gets or sets the rate scale.
	/// </summary>
	/// <value>The rate scale.</value>
	public double RateScale {
		get { return this.rate_scale; }
		set { this.rate_scale = value; }
	}
	/// <summary>
	/// Gets or sets the chain count.
	/// </summary>
	/// <value>The chain count.</value>
	public int ChainCount {
		get { return this.chain_count; }
		set { this.chain_count = value; }
	}
	/// <summary>
	/// Gets or sets the wday.
	/// </summary>
	/// <value>The wday.</value>
	public int Wday {
		get { return this.wday; }
		set { this.wday = value; }
	}
	/// <summary>
	/// Gets or sets the period_start_at.
	/// </summary>
	/// <value>The period_start_at.</value>
	public string PeriodStartAt {
		get { return this.period_start_at; }
		set { this.period_start_at = value; }
	}
	/// <summary>
	/// Gets or sets the period_end_at.
	/// </summary>
	/// <value>The period_end_at.</value>
	public string PeriodEndAt {
		get { return this.period_end_at; }
		set { this.period_end_at = value; }
	}
	/// <summary>
	/// Gets or sets the time_slot_start_hour.
	/// </summary>
	/// <value>The time_slot_start_hour.</value>
	public int TimeSlotStartHour {
		get { return this.time_slot_start_hour; }
		set { this.time_slot_start_hour = value; }
	}
	/// <summary>
	/// Gets or sets the time_slot_end_hour.
	/// </summary>
	/// <value>The time_slot_end_hour.</value>
	public int TimeSlotEndHour {
		get { return this.time_slot_end_hour; }
		set { this.time_slot_end_hour = value; }
	}
	/// <summary>
	/// Gets or sets the lot_count.
	/// </summary>
	/// <value>The lot_count.</value>
	public int Lot_count {
		get { return lot_count; }
		set { lot_count = value; }
	}
	/// <summary>
	/// Gets or sets the lot_times.
	/// </summary>
	/// <value>The lot_times.</value>
	public int Lot_times {
		get { return lot_times; }
		set { lot_times = value; }
	}
	/// <summary>
	/// PluralName is static and prints the same value for every row.
	/// </summary>
	public override string ToString()
	{
		return string.Format("[MstGachaCampaign: PluralName={0}, mst_gacha_code={1}, sequential_id={2}, available={3}, name={4}, gacha_campaign_type={5}, price={6}, chain_price={7}, rarity={8}, rate_scale={9}, chain_count={10}, wday={11}, period_start_at={12}, period_end_at={13}, time_slot_start_hour={14}, time_slot_end_hour={15}, lot_count={16}, lot_times={17}]", PluralName, mst_gacha_code, sequential_id, available, name, gacha_campaign_type, price, chain_price, rarity, rate_scale, chain_count, wday, period_start_at, period_end_at, time_slot_start_hour, time_slot_end_hour, lot_count, lot_times);
	}
	/* base methods below */

	/**
	 * テーブルCreate
	 */
	public static void CreateTable()
	{
		m_table.CreateTable();
	}

	/**
	 * テーブルDrop
	 */
	public static void DropTable()
	{
		m_table.DropTable();
	}

	/**
	 * テーブルインポート
	 * @param MstGachaCampaign[]
	 */
	public static void ImportTable(MstGachaCampaign[] masterData, System.Action<float> progressFunc)
	{
		// Value order must follow the column order in the static constructor exactly; adding a
		// column means changing both places and the constructor.
		m_table.ImportTable(masterData, (mst) => {
			// RateScale goes in as text, for example 1.5 becomes "1.5", and it is read back with
			// GetDouble.
			return new object[] { mst.MstGachaCode, mst.SequentialId, SQLiteTableUtil<MstGachaCampaign>.BoolToInt(mst.Available),mst.Name, mst.GachaCampaignType, mst.Price, mst.ChainPrice, mst.Rarity, mst.RateScale.ToString(System.Globalization.CultureInfo.InvariantCulture), mst.ChainCount, mst.Wday, mst.PeriodStartAt, mst.PeriodEndAt, mst.TimeSlotStartHour, mst.TimeSlotEndHour, mst.Lot_count, mst.Lot_times };
		}, progressFunc);
	}

	// code原本を現在の日付から取得
	public static MstGachaCampaign[] FindByCodeWithCurrentDate(string code)
	{
		// Uses the server clock rather than the device clock, so the open window does not move
		// when the local time changes.
		var now = ServerDate.Now;
		// Returns every enabled row for the code whose window holds now: start inclusive, end
		// exclusive. A window from 10:00 to 12:00 matches at 10:00 but not at 12:00. Wday and the
		// hour slot columns are not filtered here, and the result may be empty.
		MstGachaCampaign[] entities = SQLiteUtil.Find<MstGachaCampaign>(string.Format(@"SELECT
					*
				FROM
					{0}
				WHERE
					available = 1 AND
					mst_gacha_code = ? AND
					period_start_at <= ? AND
					period_end_at > ?", m_table.TableName), new object[] { code, now.ToISO8601(), now.ToISO8601() }, (qr) => {
						return new MstGachaCampaign(
							SQLiteTableUtil<MstGachaCampaign>.GetString(qr, "mst_gacha_code"),
							SQLiteTableUtil<MstGachaCampaign>.GetInteger(qr, "sequential_id"),
							SQLiteTableUtil<MstGachaCampaign>.GetBoolean(qr, "available"),
							SQLiteTableUtil<MstGachaCampaign>.GetString(qr, "name"),
							SQLiteTableUtil<MstGachaCampaign>.GetInteger(qr, "gacha_campaign_type"),
							SQLiteTableUtil<MstGachaCampaign>.GetInteger(qr, "price"),
							SQLiteTableUtil<MstGachaCampaign>.GetInteger(qr, "chain_price"),
							SQLiteTableUtil<MstGachaCampaign>.GetInteger(qr, "rarity"),
							SQLiteTableUtil<MstGachaCampaign>.GetDouble(qr, "rate_scale"),
							SQLiteTableUtil<MstGachaCampaign>.GetInteger(qr, "chain_count"),
							SQLiteTableUtil<MstGachaCampaign>.GetInteger(qr, "wday"),
							SQLiteTableUtil<MstGachaCampaign>.GetString(qr, "period_start_at"),
							SQLiteTableUtil<MstGachaCampaign>.GetString(qr, "period_end_at"),
							SQLiteTableUtil<MstGachaCampaign>.GetInteger(qr, "time_slot_start_hour"),
							SQLiteTableUtil<MstGachaCampaign>.GetInteger(qr, "time_slot_end_hour"),
							SQLiteTableUtil<MstGachaCampaign>.GetInteger(qr, "lot_count"),
							SQLiteTableUtil<MstGachaCampaign>.GetInteger(qr, "lot_times"));
					}).ToArray();

		// An empty array, not null, when nothing matches.
		return entities;
	}
}
