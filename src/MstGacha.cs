/*
 * Represents one row of the gacha master table and stores it in a local SQLite table through the
 * static m_table helper. ImportTable writes the rows, and FindByCode and FindAvailables read them
 * back, rebuilding instances column by column. FindAvailables loads every row, filters it in
 * memory against ServerDate.Now, and sorts by display order. IsDuringEvent and IsDuringSpecial
 * instead ask SQLite directly whether any row of one gacha type is on sale at the current server
 * time. The Order property lives in a column named sort_order, and FreeOnceDay is kept as an
 * integer in the table.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat;
using CodeStage.AntiCheat.ObscuredTypes;

//
// マスターデータ`mst_gacha`に１行分に相当するモデルクラス
//
public class MstGacha {
    // シリアライズ対応のクラス名
    public static readonly string PluralName = "MstGachas";

	// ガチャ種別列挙
	public enum GachaTypeEnum {
		/// <summary>
		/// Values are the ints stored in gacha_type. GetGachaTypeString maps each member to a
		/// lowercase label, and the IsDuring properties bind EVENT and SPECIAL as query parameters.
		/// </summary>
		FRIEND = 1,		// フレンドガチャ
		EVENT = 2,			// イベントガチャ
		UNIT = 3,			// ユニットガチャ
		WEAPON = 4,		// 武器ガチャ
		SPECIAL = 5,		// スペシャルガチャ
	}

	public enum LotteryTypeEnum {
		/// <summary>
		/// lottery_type stays a raw int. These are its two named values.
		/// </summary>
		Normal = 1,
		Box = 2,
	}

    // PRIVATE MEMBERS 
    //----------------------------------------------------------------------

    private string code;			// コード
    private string name;			// 名称
	private int gacha_type;		// ガチャ種別
	private int lottery_type;		// 抽選種別
	private int price;				// 単発ガチャの消費豆電球数
	private int chain_price;		// 連チャンガチャの消費豆電球数
	private int chain_count;		// ガチャ抽選数
    private string trade_item_code;			// 交換所購入時の素材アイテムコード
    private int trade_item_num;			// 交換所購入時の素材アイテムの数
	/// <summary>
	/// Kept as strings. FindAvailables hands them to DateUtil.IsBetween, and the IsDuring queries
	/// compare them in SQL as text against an ISO 8601 time string.
	/// </summary>
	private string sale_start_at;		// 販売開始DateTime
	private string sale_end_at;		// 販売終了DateTime
	/// <summary>
	/// Held as a bool here, but written with BoolToInt and read with GetBoolean because its column
	/// is declared Integer.
	/// </summary>
	private bool free_once_day;		// 1日1回無料
	/// <summary>
	/// Persisted in the column sort_order, not order. FindAvailables sorts on it in ascending
	/// order.
	/// </summary>
	private int order;						// 表示順

	//
	// プロパティ
	//    

    public string Code {
        get { return this.code; }
        set { this.code = value; }
    }

    public string Name {
        get { return this.name; }
        set { this.name = value; }
    }

	public int GachaType {
		get { return this.gacha_type; }
		set { this.gacha_type = value; }
	}

	public int LotteryType {
		get { return this.lottery_type; }
		set { this.lottery_type = value; }
	}

	public int Price {
		get { return this.price; }
		set { this.price = value; }
	}

	public int ChainPrice {
		get { return this.chain_price; }
		set { this.chain_price = value; }
	}

	public int ChainCount {
		get { return this.chain_count; }
		set { this.chain_count = value; }
	}

    public string TradeItemCode {
        get { return this.trade_item_code; }
        set { this.trade_item_code = value; }
    }

    public int TradeItemNum {
        get { return this.trade_item_num; }
        set { this.trade_item_num = value; }
    }

	public string SaleStartAt {
		get { return this.sale_start_at; }
		set { this.sale_start_at = value; }
	}

	public string SaleEndAt {
		get { return this.sale_end_at; }
		set { this.sale_end_at = value; }
	}

	public bool FreeOnceDay {
		get { return this.free_once_day; }
		set { this.free_once_day = value; }
	}

	public int Order {
		get { return this.order; }
		set { this.order = value; }
	}

    //
    // このモデルが属するテーブルの定義
    //======================================================================
    private static SQLiteTableUtil<MstGacha> m_table = new SQLiteTableUtil<MstGacha>(
        "mst_gacha",
        new List<SQLiteTableUtil<MstGacha>.ColumnInfo> {
            new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Text, IsPrimaryKey = true },
            new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "name", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Text },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "gacha_type", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Integer },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "lottery_type", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Integer },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "price", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Integer },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "chain_price", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Integer },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "chain_count", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Integer },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "trade_item_code", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Text },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "trade_item_num", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Integer },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "sale_start_at", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Text },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "sale_end_at", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Text },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "free_once_day", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Integer },
			new SQLiteTableUtil<MstGacha>.ColumnInfo { Name = "sort_order", ColumnType = SQLiteTableUtil<MstGacha>.ColType.Integer },
        },
        null
    );

    //
    // コンストラクタ
    //
    public MstGacha(string code, string name, int gacha_type, int lottery_type, int price, int chain_price, int chain_count, string trade_item_code, int trade_item_num, string sale_start_at, string sale_end_at, bool free_once_day,
	                int order) {
        // The parameter order matches the column order in m_table and the row readers in
        // FindByCode and FindAvailables, which call this constructor positionally.
        this.code = code;
        this.name = name;
		this.gacha_type = gacha_type;
		this.lottery_type = lottery_type;
		this.price = price;
		this.chain_price = chain_price;
		this.chain_count = chain_count;
        this.trade_item_code = trade_item_code;
        this.trade_item_num = trade_item_num;
		this.sale_start_at = sale_start_at;
		this.sale_end_at = sale_end_at;
		this.free_once_day = free_once_day;
		this.order = order;
    }

    // OTHER METHODS
    //----------------------------------------------------------------------
    public override string ToString()
    {
        // Formats a subset of fields for logging; chain_price and chain_count are not among them.
        return string.Format("[MstGacha: code={0}, name={1}, gacha_type={2}, lottery_type={3}, price={4}, trade_item_code={5}, trade_item_num={6}, sale_start_at={7}, sale_end_at={8}, free_once_day={9}, order={10}]",
		                     code, name, gacha_type, lottery_type, price, trade_item_code, trade_item_num, sale_start_at, sale_end_at, free_once_day, order);
    }

	/// <summary>
	/// Casts the stored int to GachaTypeEnum and returns its lowercase label; for example, 4 gives
	/// "weapon". Any int outside 1 to 5 throws ApplicationError carrying the raw number, so callers
	/// never receive null.
	/// </summary>
	public string GetGachaTypeString()
	{
		switch((GachaTypeEnum)gacha_type)
		{
		case GachaTypeEnum.FRIEND:			return "friend";
		case GachaTypeEnum.EVENT:			return "event";
		case GachaTypeEnum.UNIT:			return "unit";
		case GachaTypeEnum.WEAPON:		return "weapon";
		case GachaTypeEnum.SPECIAL:		return "special";
		default:
			throw new Belrador.System.Exception.ApplicationError("未定義のガチャ種別：" + gacha_type);
		}
	}

	//----
	// テーブル操作
	//----
    public static void CreateTable()
    {
        // Builds mst_gacha from the column list in m_table, with code as the primary key.
        m_table.CreateTable();
    }

    public static void DropTable()
    {
        m_table.DropTable();
    }

    public static void ImportTable(MstGacha[] masterData, Action<float> progressFunc)
    {
        // Values follow the column order of m_table. FreeOnceDay goes through BoolToInt to fit its
        // Integer column, and Order lands in sort_order.
        m_table.ImportTable(masterData, mst => new object[] { 
			mst.Code, mst.Name, mst.GachaType, mst.LotteryType, mst.Price, mst.ChainPrice, mst.ChainCount, mst.TradeItemCode, mst.TradeItemNum, mst.SaleStartAt, mst.SaleEndAt, SQLiteTableUtil<MstGacha>.BoolToInt(mst.FreeOnceDay), mst.Order,
		}, progressFunc, false);
    }

    //----------------------------------------------------------------------
    // アクセサー
    //======================================================================

	/// <summary>
	///  code で 検索する
	/// </summary>
	public static MstGacha FindByCode(string code) {
		// Code is the primary key, so at most one row matches. Element [0] is taken without
		// checking for an empty result.
		return m_table.FindByCode(code,
			qr => new MstGacha(
				SQLiteTableUtil<MstGacha>.GetString(qr, "code"), SQLiteTableUtil<MstGacha>.GetString(qr, "name"), SQLiteTableUtil<MstGacha>.GetInteger(qr, "gacha_type"), SQLiteTableUtil<MstGacha>.GetInteger(qr, "lottery_type"), SQLiteTableUtil<MstGacha>.GetInteger(qr, "price"), SQLiteTableUtil<MstGacha>.GetInteger(qr, "chain_price"), SQLiteTableUtil<MstGacha>.GetInteger(qr, "chain_count"), SQLiteTableUtil<MstGacha>.GetString(qr, "trade_item_code"), SQLiteTableUtil<MstGacha>.GetInteger(qr, "trade_item_num"), SQLiteTableUtil<MstGacha>.GetString(qr, "sale_start_at"), SQLiteTableUtil<MstGacha>.GetString(qr, "sale_end_at"), SQLiteTableUtil<MstGacha>.GetBoolean(qr, "free_once_day"),
				SQLiteTableUtil<MstGacha>.GetInteger(qr, "sort_order")
		))[0];
	}

	/// <summary>
	/// 販売期間中のレコードを表示順に得る
	/// </summary>
	public static MstGacha[] FindAvailables()
	{
		// Every row is loaded, so each call reads the whole table before any filtering.
		var gachas = m_table.All(qr => new MstGacha(
			SQLiteTableUtil<MstGacha>.GetString(qr, "code"), SQLiteTableUtil<MstGacha>.GetString(qr, "name"), SQLiteTableUtil<MstGacha>.GetInteger(qr, "gacha_type"), SQLiteTableUtil<MstGacha>.GetInteger(qr, "lottery_type"), SQLiteTableUtil<MstGacha>.GetInteger(qr, "price"), SQLiteTableUtil<MstGacha>.GetInteger(qr, "chain_price"), SQLiteTableUtil<MstGacha>.GetInteger(qr, "chain_count"), SQLiteTableUtil<MstGacha>.GetString(qr, "trade_item_code"), SQLiteTableUtil<MstGacha>.GetInteger(qr, "trade_item_num"), SQLiteTableUtil<MstGacha>.GetString(qr, "sale_start_at"), SQLiteTableUtil<MstGacha>.GetString(qr, "sale_end_at"), SQLiteTableUtil<MstGacha>.GetBoolean(qr, "free_once_day"),
			SQLiteTableUtil<MstGacha>.GetInteger(qr, "sort_order")
		));

        // Keeps gachas whose sale window contains the current server time, as judged by
        // DateUtil.IsBetween. ServerDate.Now is read again for each element.
        var filteredGachas = Array.FindAll(gachas, g => DateUtil.IsBetween(ServerDate.Now, g.SaleStartAt, g.SaleEndAt));
        // Sorts ascending by Order, so orders 3, 1, 2 come out as 1, 2, 3. Array.Sort is not
        // stable, so gachas sharing an Order value may appear in either relative order.
        Array.Sort(filteredGachas, (a, b) => a.Order - b.Order); 

        return filteredGachas;
	}

	/// <summary>
	/// 現在キャンペーン開催中かどうか
	/// </summary>
	public static bool IsDuringCampaign {
		get {
			return false;
		}
	}

	/// <summary>
	/// 現在イベントガチャ開催中かどうか
	/// </summary>
	public static bool IsDuringEvent {
		get {
			// Now is read once and bound to both bounds, so the start and end checks use the same
			// instant.
			var nowTime = ServerDate.Now;
			// The window is half-open: a gacha counts from sale_start_at inclusive up to, but
			// excluding, sale_end_at. Both bounds are compared as text against the ToISO8601()
			// string. Only existence is checked, so DISTINCT does not change the answer.
			var isExist = SQLiteUtil.IsExists(
				string.Format(@"SELECT distinct
					    code
					FROM
					    mst_gacha
					WHERE
					    gacha_type = ? AND
					    sale_start_at <= ? and ? < sale_end_at", m_table.TableName)
		    , new object[] { (int)MstGacha.GachaTypeEnum.EVENT, nowTime.ToISO8601(), nowTime.ToISO8601() });
			return isExist;
		}
	}

	/// <summary>
	/// 現在スペシャルガチャ開催中かどうか
	/// </summary>
	public static bool IsDuringSpecial {
		get {
			// Same query and half-open window as IsDuringEvent. Only the bound type differs, here
			// SPECIAL.
			var nowTime = ServerDate.Now;
			var isExist = SQLiteUtil.IsExists(
				string.Format(@"SELECT distinct
						    code
						FROM
						    mst_gacha
						WHERE
						    gacha_type = ? AND
						    sale_start_at <= ? and ? < sale_end_at", m_table.TableName)
		    , new object[] { (int)MstGacha.GachaTypeEnum.SPECIAL, nowTime.ToISO8601(), nowTime.ToISO8601() }
			);
			return isExist;
		}
	}
}
