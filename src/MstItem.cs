/*
 * Holds one row of the item master table and moves such rows between memory and a local SQLite
 * table. ImportTable flattens each instance into an object array in the column order declared in
 * m_table. ToMstItem rebuilds an instance from a query row, passing the columns in the
 * constructor's parameter order, so the column list, the import array and the reader have to
 * change together. The properties defined here are read-only; the three that have setters throw
 * NotSupportedException. The icon and image properties choose a PersistentAssetLoader call by
 * item_type, and for weapons they use a name taken from the bundle URL instead of the code.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// マスターデータ「アイテム（item_mst）」のデータ
/// </summary>
public class MstItem : UnityAssetBundleBase, INamable, IIconSource, IIconTexture
{
    /// <summary>
    /// テーブル名のヘルパークラス
    /// </summary>
    public static readonly string PluralName = "MstItems";

    /// <summary>
    /// 種別
    /// </summary>
    /// <remarks>
    /// サーバ側の item_category と対応
    /// </remarks>
    public enum Type
    {
        /// <summary>
        /// These numbers are the values item_type holds and the cases IconTexture, Image and
        /// FindAllOoparts test, so renumbering a member changes which assets and rows those members
        /// pick up.
        /// </summary>
        Item = 1, // アイテム
        Ooparts = 2, // オーパーツ
        Weapon = 3, // 武器
        Accessory = 4, // アクセサリー
        PrincessParts = 5, // 着せ替えパーツ
    }

    /// <summary>
    /// 武器の種別
    /// </summary>
    public enum WeaponTypeEnum
    {
        Sword = 1, // 剣
        Spear = 2, // 槍
        Mace = 3, // 戦鎚
        Staff = 4, // 杖
        Bow = 5 // 弓
    }

    /// <summary>
    /// 使用アイテムの種別
    /// </summary>
    public enum UsableItemTypeEnum
    {
        ApRecoveryFixed = 1, // AP回復（固定値）
        ApRecoveryRatio = 2, // AP回復（割合）
    }

    /// <summary>
    /// アクセサリーの種別
    /// </summary>
    public enum AccessoryTypeEnum
    {
        Earring = 1, // ピアス（耳飾り）
        Necklace = 2, // ネックレス/チェーン（首飾り）
        Hairband = 3, // ヘアバンド
        Glasses = 4, // メガネ
        Headband = 5, // カチューシャ
        Broach = 6, // ブローチ
    }

    /// <summary>
    /// 着せ替えパーツの種別
    /// </summary>
    public enum PartsTypeEnum
    {
        HairStyle = 1, // 髪型
        Dress = 2, // ドレス
        /// <summary>
        /// Hair and Clothes are aliases with the same values as HairStyle (1) and Dress (2), so
        /// either name compares equal and casts to the same int.
        /// </summary>
        Hair = HairStyle,
        Clothes = Dress,
    }

    /// <summary>
    /// Each member copies its number from Type, so a cast between ItemTypeEnum and Type keeps the
    /// value: Ooparts 2, Accessory 4, ClothesCategory 5. Item and Weapon have no counterpart here.
    /// </summary>
    public enum ItemTypeEnum
    {
        Ooparts = Type.Ooparts,
        Accessory = Type.Accessory,
        ClothesCategory = Type.PrincessParts,
    }

    /// <summary>
    /// Leaves every field at its default value: null strings, zero numbers and false flags. It
    /// passes no bundle data to the base class and can only be called from a derived class.
    /// </summary>
    protected MstItem() {}

    /// <summary>
    /// The four bundle values go to the base constructor. The rest are stored unchanged and
    /// unchecked, in the same order in which ToMstItem reads the columns.
    /// </summary>
    public MstItem(string code, string name, string description, int item_type,
        int price, bool sellable, bool usable, bool throwable, int accessory_type, int parts_type, int weapon_type, int usable_item_type,
        int cost, int rarity, int retire_exp, int retire_gold, int element_type, int power, bool oparts_share, string mst_growth_code, int order,
        int bundle_category, string bundle_name, int bundle_version, string bundle_url
    ) : base(bundle_category, bundle_name, bundle_version, bundle_url)
    {
        this.code = code;
        this.name = name;
        this.description = description;
        this.item_type = item_type;
        this.price = price;
        this.sellable = sellable;
        this.usable = usable;
        this.throwable = throwable;
        this.accessory_type = accessory_type;
        this.parts_type = parts_type;
        this.weapon_type = weapon_type;
        this.usable_item_type = usable_item_type;
        this.cost = cost;
        this.rarity = rarity;
        this.retire_exp = retire_exp;
        this.retire_gold = retire_gold;
        this.element_type = element_type;
        this.power = power;
        this.oparts_share = oparts_share;
        this.mst_growth_code = mst_growth_code;
        this.order = order;
    }

    /// <summary>
    /// Backing fields for the read-only properties below. The value in order is stored in the
    /// sort_order column, not in a column named order.
    /// </summary>
    string code;
    string name;
    string description;
    int item_type;
    int price;
    bool sellable;
    bool usable;
    bool throwable;
    int accessory_type;
    int parts_type;
    int weapon_type;
    int usable_item_type;
    int cost;
    int rarity;
    int retire_exp;
    int retire_gold;
    int element_type;
    int power;
    bool oparts_share;
    string mst_growth_code;
    int order;

    public string Code { get { return code; } }
    public virtual string Name { get { return name; } }
    public string Description { get { return description; } }
    public int ItemType { get { return item_type; } }
    public int Price { get { return price; } }
    public bool Sellable { get { return sellable; } }
    public bool Usable { get { return usable; } }
    public bool Throwable { get { return throwable; } }
    public int AccessoryType { get { return accessory_type; } }
    public int PartsType { get { return parts_type; } }
    public int WeaponType { get { return weapon_type; } }
    public int UsableItemType { get { return usable_item_type; } }
    public int Cost { get { return cost; } }
    /// <summary>
    /// The setter always throws NotSupportedException, so the value comes only from the constructor
    /// unless a derived class overrides the property. ElementType and Job follow the same pattern.
    /// </summary>
    public virtual int Rarity { get { return rarity; } set { throw new System.NotSupportedException(); } }
    public int RetireExp { get { return retire_exp; } }
    public int RetireGold { get { return retire_gold; } }
    public virtual int ElementType { get { return element_type; } set { throw new System.NotSupportedException(); } }
    public int Power { get { return power; } }
    public bool OpartsShare { get { return oparts_share; } }
    public string MstGrowthCode { get { return mst_growth_code; } }
    public int Order { get { return order; } }

    /// <summary>
    /// 画像、アイコン
    /// </summary>
    public virtual Texture IconTexture
    {
        // Items, accessories, dress-up parts and Ooparts are looked up by code, while weapons use
        // the last segment of BundleUrl. Any other item_type, including the 0 left by the
        // protected constructor, throws ApplicationError with the type number in the message.
        get {
            switch (this.item_type) {
                case (int) Type.Item:
                    return PersistentAssetLoader.GetItemIcon(this.code);
                case (int) Type.Accessory:
                    return PersistentAssetLoader.GetAccessoryIcon(this.code);
                case (int) Type.PrincessParts:
                    return PersistentAssetLoader.GetDressupPartsIcon(this.code);
                case (int) Type.Ooparts:
                    return PersistentAssetLoader.GetOopartsIcon(this.code);
                case (int) Type.Weapon:
                    return PersistentAssetLoader.GetWeaponIcon(ExtractAssetNameFromUrl(this.BundleUrl));
            }
            throw new Belrador.System.Exception.ApplicationError("サポート対象外のアイテム種別：" + this.item_type);
        }
    }

    public Texture Image
    {
        // Only Item, Weapon and Ooparts have an image. Accessory and PrincessParts fall through to
        // the same ApplicationError as unknown types, so reading Image for those two types throws.
        get {
            switch (this.item_type) {
                case (int) Type.Item:
                    return PersistentAssetLoader.GetItemImage(this.code);
                case (int) Type.Weapon:
                    return PersistentAssetLoader.GetWeaponImage(ExtractAssetNameFromUrl(this.BundleUrl));
                case (int) Type.Ooparts:
                    return PersistentAssetLoader.GetOopartsImage(this.code);
            }
            throw new Belrador.System.Exception.ApplicationError("サポート対象外のアイテム種別：" + this.item_type);
        }
    }

    private static Regex URL_PATTERN = new Regex(@"https?://.+/([^/]+)$");

    /// <summary>
    /// Supplies the asset name for the weapon icon and image lookups. A URL without an http or
    /// https scheme, or one that ends in a slash, throws ArgumentException naming the URL. A null
    /// URL is rejected earlier, by Regex.Match itself.
    /// </summary>
    private string ExtractAssetNameFromUrl(string bundleUrl)
    {
        var m = URL_PATTERN.Match(bundleUrl);
        if (!m.Success) {
            throw new ArgumentException("BundleURLの形式が正しくありません。 url: " + bundleUrl);
        }
        return m.Groups[1].Value;
    }


    /// <summary>
    /// Fixed at 0, and no field backs it.
    /// </summary>
    public int Level
    {
        get { return 0; }
    }

    /// <summary>
    /// Reports the weapon_type number unchanged; assigning a value throws NotSupportedException.
    /// </summary>
    public virtual int Job
    {
        get { return this.WeaponType; }
        set { throw new System.NotSupportedException(); }
    }

    /// <summary>
    /// Always false, and no stored value affects it.
    /// </summary>
    public bool IsProtected
    {
        get { return false; }
    }

    //---------- staticメソッド ----------------------------

    private static SQLiteTableUtil<MstItem> m_table = new SQLiteTableUtil<MstItem>("mst_item",
        new System.Collections.Generic.List<SQLiteTableUtil<MstItem>.ColumnInfo> {
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                // The values in ImportTable follow the order of this column list. code is the
                // primary key, the four flags are stored as Integer, and the Order property maps
                // to sort_order.
                Name = "code", ColumnType = SQLiteTableUtil<MstItem>.ColType.Text, IsPrimaryKey = true,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "name", ColumnType = SQLiteTableUtil<MstItem>.ColType.Text,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "description", ColumnType = SQLiteTableUtil<MstItem>.ColType.Text,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "item_type", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "price", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "sellable", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "usable", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "throwable", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "accessory_type", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "parts_type", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "weapon_type", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "usable_item_type", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "cost", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "rarity", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "retire_exp", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "retire_gold", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "element_type", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "power", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "oparts_share", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "mst_growth_code", ColumnType = SQLiteTableUtil<MstItem>.ColType.Text,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "sort_order", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "bundle_category", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "bundle_name", ColumnType = SQLiteTableUtil<MstItem>.ColType.Text,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "bundle_version", ColumnType = SQLiteTableUtil<MstItem>.ColType.Integer,
            },
            new SQLiteTableUtil<MstItem>.ColumnInfo() {
                Name = "bundle_url", ColumnType = SQLiteTableUtil<MstItem>.ColType.Text,
            },
        }
    );

    /// <summary>
    /// CreateTable and DropTable only delegate to m_table, so the table name and schema come from
    /// the column list above.
    /// </summary>
    public static void CreateTable()
    {
        m_table.CreateTable();
    }

    public static void DropTable()
    {
        m_table.DropTable();
    }

    /// <summary>
    /// progressFunc is passed to the table helper unchanged. The lambda turns each item into one
    /// row and converts the four bool properties to integers with BoolToInt.
    /// </summary>
    public static void ImportTable(MstItem[] masterData, Action<float> progressFunc)
    {
        m_table.ImportTable(masterData,
            mst => {
                // The values match the column list one for one. Order lands in sort_order, and the
                // four bundle properties inherited from the base class come last.
                return new object[]  {
                    mst.Code, mst.Name, mst.Description, mst.ItemType, mst.Price,
                    SQLiteTableUtil<MstItem>.BoolToInt(mst.Sellable), SQLiteTableUtil<MstItem>.BoolToInt(mst.Usable), SQLiteTableUtil<MstItem>.BoolToInt(mst.Throwable),
                    mst.AccessoryType, mst.PartsType, mst.WeaponType, mst.UsableItemType, mst.Cost, mst.Rarity, mst.RetireExp, mst.RetireGold, mst.ElementType, mst.Power,
                    SQLiteTableUtil<MstItem>.BoolToInt(mst.OpartsShare), mst.MstGrowthCode, mst.Order,
                    mst.BundleCategory, mst.BundleName, mst.BundleVersion, mst.BundleUrl
                };
            },
            progressFunc
        );
    }

    /// <summary>
    /// Reads columns by name, so the column order of the query does not matter. The arguments,
    /// however, must follow the constructor's parameter order, with the bundle columns last because
    /// they go to the base constructor.
    /// </summary>
    private static MstItem ToMstItem(SQLiteQuery qr)
    {
        return new MstItem(SQLiteTableUtil<MstItem>.GetString(qr, "code"), SQLiteTableUtil<MstItem>.GetString(qr, "name"),
            SQLiteTableUtil<MstItem>.GetString(qr, "description"), SQLiteTableUtil<MstItem>.GetInteger(qr, "item_type"), 
            SQLiteTableUtil<MstItem>.GetInteger(qr, "price"), SQLiteTableUtil<MstItem>.GetBoolean(qr, "sellable"),
            SQLiteTableUtil<MstItem>.GetBoolean(qr, "usable"), SQLiteTableUtil<MstItem>.GetBoolean(qr, "throwable"),
            SQLiteTableUtil<MstItem>.GetInteger(qr, "accessory_type"), SQLiteTableUtil<MstItem>.GetInteger(qr, "parts_type"), SQLiteTableUtil<MstItem>.GetInteger(qr, "weapon_type"), 
            SQLiteTableUtil<MstItem>.GetInteger(qr, "usable_item_type"), SQLiteTableUtil<MstItem>.GetInteger(qr, "cost"),
            SQLiteTableUtil<MstItem>.GetInteger(qr, "rarity"), SQLiteTableUtil<MstItem>.GetInteger(qr, "retire_exp"), SQLiteTableUtil<MstItem>.GetInteger(qr, "retire_gold"),
            SQLiteTableUtil<MstItem>.GetInteger(qr, "element_type"), SQLiteTableUtil<MstItem>.GetInteger(qr, "power"), 
            SQLiteTableUtil<MstItem>.GetBoolean(qr, "oparts_share"), SQLiteTableUtil<MstItem>.GetString(qr, "mst_growth_code"), SQLiteTableUtil<MstItem>.GetInteger(qr, "sort_order"),
            SQLiteTableUtil<MstItem>.GetInteger(qr, "bundle_category"), SQLiteTableUtil<MstItem>.GetString(qr, "bundle_name"),
            SQLiteTableUtil<MstItem>.GetInteger(qr, "bundle_version"), SQLiteTableUtil<MstItem>.GetString(qr, "bundle_url")
        );
    }

    public static MstItem FindByCode(string code)
    {
        // Returns the first row the lookup gives back; code is declared as the primary key.
        return m_table.FindByCode(code, ToMstItem)[0];
    }

    public static MstItem[] FindAll()
    {
        // Converts every row of mst_item with ToMstItem; this call passes no ordering.
        return m_table.All(ToMstItem);
    }

    public static MstItem[] FindAllOoparts()
    {
        // Binds Type.Ooparts (2) to the ? placeholder and sorts by sort_order ascending, so
        // results follow each item's Order. The table name is read from m_table, so the query
        // follows the declared schema.
        var tmp = SQLiteUtil.Find<MstItem>(string.Format("SELECT * FROM {0} WHERE item_type = ? ORDER BY sort_order",
            m_table.TableName), new object[] { (int) Type.Ooparts },
            qr => {
                return ToMstItem(qr);
            }
        );
        return tmp.ToArray();
    }
}
