/*
 * Stores shop product rows in the mst_shops SQLite table and reads them back. A static
 * SQLiteTableUtil descriptor with code as primary key holds the schema. CreateTable must run
 * first, ImportTable writes rows from objects, and FindByCode rebuilds an instance from one row.
 * ToShopItem copies an instance into a ShopItem. IsCrystalDiscountSale queries the table for any
 * row of sale type 1 whose discount window contains the current server time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// One shop row. The fields are set once in the constructor and are read only through getters.
/// </summary>
public class MstShop
{
    public static readonly string PluralName = "MstShops";
    string code;
    string name;
    string apple_product_id;
    string android_product_id;
    int sale_type;
    int buy_type;
    int sale_num;
    string mst_item_code;
    int price;
    string sale_start_at;
    string sale_end_at;
    bool buyable;
    /// <summary>
    /// Stored in the sort_order column, not a column named order. Any hand-written SQL against this
    /// table has to use sort_order.
    /// </summary>
    int order;
    int discount_price;
    string discount_sale_start_at;
    string discount_sale_end_at;
    string mst_princess_code;

    /// <summary>
    /// Stores all seventeen arguments unchanged, with no validation of prices, dates or codes.
    /// </summary>
    public MstShop(string code, string name, string apple_product_id, string android_product_id, int sale_type, int buy_type, int sale_num, string mst_item_code, int price, string sale_start_at, string sale_end_at, bool buyable, int order, int discount_price, string discount_sale_start_at, string discount_sale_end_at, string mst_princess_code)
    {
        this.code = code;
        this.name = name;
        this.apple_product_id = apple_product_id;
        this.android_product_id = android_product_id;
        this.sale_type = sale_type;
        this.buy_type = buy_type;
        this.sale_num = sale_num;
        this.mst_item_code = mst_item_code;
        this.price = price;
        this.sale_start_at = sale_start_at;
        this.sale_end_at = sale_end_at;
        this.buyable = buyable;
        this.order = order;
        this.discount_price = discount_price;
        this.discount_sale_start_at = discount_sale_start_at;
        this.discount_sale_end_at = discount_sale_end_at;
        this.mst_princess_code = mst_princess_code;
    }
    public string Code { get { return code; } }
    public string Name { get { return name; } }
    public string AppleProductId { get { return apple_product_id; } }
    public string AndroidProductId { get { return android_product_id; } }
    public int SaleType { get { return sale_type; } }
    public int BuyType { get { return buy_type; } }
    public int SaleNum { get { return sale_num; } }
    public string MstItemCode { get { return mst_item_code; } }
    public int Price { get { return price; } }
    public string SaleStartAt { get { return sale_start_at; } }
    public string SaleEndAt { get { return sale_end_at; } }
    public bool Buyable { get { return buyable; } }
    public int Order { get { return order; } }
    public int DiscountPrice { get { return discount_price; } }
    public string DiscountSaleStartAt { get { return discount_sale_start_at; } }
    public string DiscountSaleEndAt { get { return discount_sale_end_at; } }
    public string MstPrincessCode { get { return mst_princess_code; } }

    public override string ToString()
    {
        return string.Format("[MstShop: code={0}, name={1}, apple_product_id={2}, android_product_id={3}, sale_type={4}, buy_type={5}, sale_num={6}, mst_item_code={7}, price={8}, sale_start_at={9}, sale_end_at={10}, buyable={11}, order={12}, discount_price={13}, discount_sale_start_at={14}, discount_sale_end_at={15}, mst_princess_code={16}]", code, name, apple_product_id, android_product_id, sale_type, buy_type, sale_num, mst_item_code, price, sale_start_at, sale_end_at, buyable, order, discount_price, discount_sale_start_at, discount_sale_end_at, mst_princess_code);
    }

    /// <summary>
    /// Field-for-field copy into a new ShopItem. The strings are passed by reference and the other
    /// values are copied, so this object is unaffected by later changes to the ShopItem.
    /// </summary>
    public ShopItem ToShopItem()
    {
        return new ShopItem {
            Code = code,
            Name = name,
            AppleProductId = apple_product_id,
            AndroidProductId = android_product_id,
            SaleType = sale_type,
            BuyType = buy_type,
            SaleNum = sale_num,
            MstItemCode = mst_item_code,
            Price = price,
            SaleStartAt = sale_start_at,
            SaleEndAt = sale_end_at,
            Buyable = buyable,
            Order = order,
            DiscountPrice = discount_price,
            DiscountSaleStartAt = discount_sale_start_at,
            DiscountSaleEndAt = discount_sale_end_at,
            MstPrincessCode = mst_princess_code,
        };
    }

    /// <summary>
    /// Shared table descriptor: code is the primary key, buyable is kept as an integer, and the
    /// Order property is kept as sort_order. The import and read lambdas below depend on these
    /// exact column names.
    /// </summary>
    private static SQLiteTableUtil<MstShop> m_table = new SQLiteTableUtil<MstShop>(
        "mst_shops",
        new List<SQLiteTableUtil<MstShop>.ColumnInfo>
        {
            new SQLiteTableUtil<MstShop>.ColumnInfo() { Name = "code", ColumnType = SQLiteTableUtil<MstShop>.ColType.Text, IsPrimaryKey = true},
            new SQLiteTableUtil<MstShop>.ColumnInfo() { Name = "name", ColumnType = SQLiteTableUtil<MstShop>.ColType.Text},
            new SQLiteTableUtil<MstShop>.ColumnInfo() { Name = "apple_product_id", ColumnType = SQLiteTableUtil<MstShop>.ColType.Text},
            new SQLiteTableUtil<MstShop>.ColumnInfo() { Name = "android_product_id", ColumnType = SQLiteTableUtil<MstShop>.ColType.Text},
            new SQLiteTableUtil<MstShop>.ColumnInfo() { Name = "sale_type", ColumnType = SQLiteTableUtil<MstShop>.ColType.Integer},
            new SQLiteTableUtil<MstShop>.ColumnInfo() { Name = "buy_type", ColumnType = SQLiteTableUtil<MstShop>.ColType.Integer},
            new SQLiteTableUtil<MstShop>.ColumnInfo() { Name = "sale_num", ColumnType = SQLiteTableUtil<MstShop>.ColType.Integer},
            new SQLiteTableUtil<MstShop>.ColumnInfo() { Name = "mst_item_code", ColumnType = SQLiteTableUtil<MstShop>.ColType.Text},
            new SQLiteTableUtil<MstShop>.ColumnInfo() { Name = "price", ColumnType = SQLiteTableUtil<MstShop>.ColType.Integer},
            new SQLiteTableUtil<MstShop>.ColumnInfo() { Name = "sale_start_at", ColumnType = SQLiteTableUtil<MstShop>.ColType.Text},
            new SQLiteTableUtil<MstShop>.ColumnInfo() { Name = "sale_end_at", ColumnType = SQLiteTableUtil<MstShop>.ColType.Text},
            new SQLiteTableUtil<MstShop>.ColumnInfo() { Name = "buyable", ColumnType = SQLiteTableUtil<MstShop>.ColType.Integer},
            new SQLiteTableUtil<MstShop>.ColumnInfo() { Name = "sort_order", ColumnType = SQLiteTableUtil<MstShop>.ColType.Integer},
            new SQLiteTableUtil<MstShop>.ColumnInfo() { Name = "discount_price", ColumnType = SQLiteTableUtil<MstShop>.ColType.Integer},
            new SQLiteTableUtil<MstShop>.ColumnInfo() { Name = "discount_sale_start_at", ColumnType = SQLiteTableUtil<MstShop>.ColType.Text},
            new SQLiteTableUtil<MstShop>.ColumnInfo() { Name = "discount_sale_end_at", ColumnType = SQLiteTableUtil<MstShop>.ColType.Text},
            new SQLiteTableUtil<MstShop>.ColumnInfo() { Name = "mst_princess_code", ColumnType = SQLiteTableUtil<MstShop>.ColType.Text}
        }
    );

    /// <summary>
    /// Delegates to the descriptor and has to run before ImportTable or any lookup.
    /// </summary>
    public static void CreateTable()
    {
        m_table.CreateTable();
    }

    /// <summary>
    /// Delegates to the descriptor and removes the table along with its rows.
    /// </summary>
    public static void DropTable()
    {
        m_table.DropTable();
    }

    /// <summary>
    /// Gives values in the same order as the column list. Buyable is turned into an integer with
    /// BoolToInt, since the column is declared Integer; FindByCode turns it back into a bool with
    /// GetBoolean.
    /// </summary>
    public static void ImportTable(MstShop[] masterData, Action<float> progressFunc)
    {
        m_table.ImportTable(
            masterData,
            (mst) => new object[]
            {
                mst.Code,
                mst.Name,
                mst.AppleProductId,
                mst.AndroidProductId,
                mst.SaleType,
                mst.BuyType,
                mst.SaleNum,
                mst.MstItemCode,
                mst.Price,
                mst.SaleStartAt,
                mst.SaleEndAt,
                SQLiteTableUtil<MstShop>.BoolToInt(mst.Buyable),
                mst.Order,
                mst.DiscountPrice,
                mst.DiscountSaleStartAt,
                mst.DiscountSaleEndAt,
                mst.MstPrincessCode
            },
            progressFunc
        );
    }
    /// <summary>
    /// Looks up by the table's primary key, code, and returns the first row from the descriptor.
    /// The read lambda takes Order from sort_order and Buyable from the integer column.
    /// </summary>
    public static MstShop FindByCode(string code)
    {
        return m_table.FindByCode(code,
                                 (qr) => new MstShop(
                                    SQLiteTableUtil<MstShop>.GetString(qr, "code"),
                                    SQLiteTableUtil<MstShop>.GetString(qr, "name"),
                                    SQLiteTableUtil<MstShop>.GetString(qr, "apple_product_id"),
                                    SQLiteTableUtil<MstShop>.GetString(qr, "android_product_id"),
                                    SQLiteTableUtil<MstShop>.GetInteger(qr, "sale_type"),
                                    SQLiteTableUtil<MstShop>.GetInteger(qr, "buy_type"),
                                    SQLiteTableUtil<MstShop>.GetInteger(qr, "sale_num"),
                                    SQLiteTableUtil<MstShop>.GetString(qr, "mst_item_code"),
                                    SQLiteTableUtil<MstShop>.GetInteger(qr, "price"),
                                    SQLiteTableUtil<MstShop>.GetString(qr, "sale_start_at"),
                                    SQLiteTableUtil<MstShop>.GetString(qr, "sale_end_at"),
                                    SQLiteTableUtil<MstShop>.GetBoolean(qr, "buyable"),
                                    SQLiteTableUtil<MstShop>.GetInteger(qr, "sort_order"),
                                    SQLiteTableUtil<MstShop>.GetInteger(qr, "discount_price"),
                                    SQLiteTableUtil<MstShop>.GetString(qr, "discount_sale_start_at"),
                                    SQLiteTableUtil<MstShop>.GetString(qr, "discount_sale_end_at"),
                                    SQLiteTableUtil<MstShop>.GetString(qr, "mst_princess_code")
                                 )
                                 )[0];
    }



    /// <summary>
    /// Three numbered ranges; no query or member in this class reads them.
    /// </summary>
    public enum AgeRange
    {
        Under16 = 1,
        From16To19 = 2,
        Over19 = 3,
    }

    /// <summary>
    /// True when at least one row has sale_type 1 and a discount window that includes the current
    /// server time. The window is half-open: a row with discount_sale_end_at equal to now no longer
    /// counts. The check queries the database on every access, with no caching.
    /// </summary>
    public static bool IsCrystalDiscountSale
    {
        get
        {
            // One clock reading, used for both window bounds. It is also written to the Unity log
            // each time the property is read.
            var current_time = ServerDate.Now;
            Debug.Log(current_time.ToISO8601());
            var sql =
                string.Format(
                @"select 
									*
								from {0}
								where
									sale_type = ?
									AND discount_sale_start_at <= ? AND ? < discount_sale_end_at"
                    , m_table.TableName);
            // Binds sale type 1, then the timestamp twice for the start and end of the discount
            // window, in placeholder order.
            var is_exists = SQLiteUtil.IsExists(sql,
                                   new object[]
                                   {
                                    1,
                                    current_time.ToISO8601(), current_time.ToISO8601()
                                   }
            );
            return is_exists;
        }
    }
}
