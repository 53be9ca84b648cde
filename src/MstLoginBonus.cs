/*
 * Holds one login bonus master row and stores such rows in a local SQLite table. ImportTable
 * writes each instance in the column order declared in m_table, which starts with code, while the
 * constructor takes num first. Both readers rebuild instances by column name, so they do not
 * depend on that order. FindAllBonus lists the bonuses of one type ordered by num, and ToOtherItem
 * maps a row's reward type to one of three OtherItem values.
 */
using System.Collections.Generic;

/// <summary>
/// マスターデータ「ログインボーナス」テーブルのデータ
/// </summary>
public class MstLoginBonus
{
    /// <summary>
    /// テーブル名のヘルパークラス
    /// </summary>
    public static readonly string PluralName = "MstLoginBonuses";

    /// <summary>
    /// ボーナス種別
    /// </summary>
    public enum BonusTypeEnum
    {
        /// <summary>
        /// These numbers are what bonus_type stores and what FindAllBonus filters on.
        /// </summary>
        Daily = 1, // 日替り
        Cycle = 2 // 時間周期
    }

    /// <summary>
    /// The parameter order is num, name, code, unlike the table, which puts code first. Values are
    /// stored without checks.
    /// </summary>
    public MstLoginBonus(int num, string name, string code, int bonus_type, int reward_type, string reward_code, int reward_num)
    {
        this.num = num;
        this.name = name;
        this.code = code;
        this.bonus_type = bonus_type;
        this.reward_type = reward_type;
        this.reward_code = reward_code;
        this.reward_num = reward_num;
    }

    int num;
    string name;
    string code;
    int bonus_type;
    int reward_type;
    string reward_code;
    int reward_num;

    public int Num { get { return num; } }
    public string Name { get { return name; } }
    public string Code { get { return code; } }
    public int BonusType { get { return bonus_type; } }

    public int RewardType
    {
        get { return reward_type; }
    }

    public string RewardCode
    {
        get { return reward_code; }
    }

    public int RewardNum
    {
        get { return reward_num; }
    }
    
    /// <summary>
    /// Maps reward_type 8 to Crystal, 1 to Gold and 10 to FriendPoint. Any other value throws
    /// NotSupportedException with the type in the message. RewardCode and RewardNum play no part in
    /// the mapping.
    /// </summary>
    public OtherItem ToOtherItem()
    {
        switch(RewardType)
        {
            case 8:
                return OtherItem.Crystal;
            case 1:
                return OtherItem.Gold;
            case 10:
                return OtherItem.FriendPoint;
            default:
                throw new System.NotSupportedException("サポートしていない報酬タイプ:" + RewardType);
        }
    }

    /// <summary>
    /// Prints all seven fields, each with its column name.
    /// </summary>
    public override string ToString ()
    {
        return string.Format ("[MstLoginBonus: num={0}, name={1}, code={2}, bonus_type={3}, reward_type={4}, reward_code={5}, reward_num={6}]", num, name, code, bonus_type, reward_type, reward_code, reward_num);
    }

    //---------- staticメソッド ----------------------------------------------------

    /// <summary>
    /// テーブルのレコード
    /// </summary>
    private static SQLiteTableUtil<MstLoginBonus> m_table = new SQLiteTableUtil<MstLoginBonus>("mst_login_bonuses",
        new List<SQLiteTableUtil<MstLoginBonus>.ColumnInfo> {
            new SQLiteTableUtil<MstLoginBonus>.ColumnInfo() {
                // code is the primary key. The order of this list is the order of the values
                // ImportTable supplies.
                Name = "code", ColumnType = SQLiteTableUtil<MstLoginBonus>.ColType.Text, IsPrimaryKey = true,
            },
            new SQLiteTableUtil<MstLoginBonus>.ColumnInfo() {
                Name = "num", ColumnType = SQLiteTableUtil<MstLoginBonus>.ColType.Integer,
            },
            new SQLiteTableUtil<MstLoginBonus>.ColumnInfo() {
                Name = "name", ColumnType = SQLiteTableUtil<MstLoginBonus>.ColType.Text,
            },
            new SQLiteTableUtil<MstLoginBonus>.ColumnInfo() {
                Name = "bonus_type", ColumnType = SQLiteTableUtil<MstLoginBonus>.ColType.Integer,
            },
            new SQLiteTableUtil<MstLoginBonus>.ColumnInfo() {
                Name = "reward_type", ColumnType = SQLiteTableUtil<MstLoginBonus>.ColType.Integer,
            },
            new SQLiteTableUtil<MstLoginBonus>.ColumnInfo() {
                Name = "reward_code", ColumnType = SQLiteTableUtil<MstLoginBonus>.ColType.Text,
            },
            new SQLiteTableUtil<MstLoginBonus>.ColumnInfo() {
                Name = "reward_num", ColumnType = SQLiteTableUtil<MstLoginBonus>.ColType.Integer,
            },
        }
    );

    public static void CreateTable()
    {
        m_table.CreateTable();
    }

    public static void DropTable()
    {
        m_table.DropTable();
    }

    /// <summary>
    /// Each bonus becomes one row array in column order, with code first. progressFunc is passed to
    /// the helper unchanged.
    /// </summary>
    public static void ImportTable(MstLoginBonus[] masterData, System.Action<float> progressFunc)
    {
        m_table.ImportTable(masterData, 
            mst => {
                return new object[] {  
                    mst.Code, mst.Num, mst.Name, mst.BonusType, mst.RewardType, mst.RewardCode, mst.RewardNum
                };
            },
            progressFunc
        );
    }

    /// <summary>
    /// コードを指定してマスターデータを取得します。
    /// </summary>
    /// <param name="code">コード</param>
    /// <returns>エンティティ</returns>
    public static MstLoginBonus FindByCode(string code)
    {
        // Builds the instance from the first row the lookup returns. FindAllBonus repeats the same
        // row mapping, so a new column has to be added in both places.
        return m_table.FindByCode(code,
            qr => {
                // code is read into mstCode first and then passed as the third constructor
                // argument.
                string mstCode = SQLiteTableUtil<MstLoginBonus>.GetString(qr, "code");
                return new MstLoginBonus(
                    // num
                    SQLiteTableUtil<MstLoginBonus>.GetInteger(qr, "num"),
                    // name
                    SQLiteTableUtil<MstLoginBonus>.GetString(qr, "name"),
                    // code
                    mstCode,
                    // bonus_type
                    SQLiteTableUtil<MstLoginBonus>.GetInteger(qr, "bonus_type"),
                    // reward_type
                    SQLiteTableUtil<MstLoginBonus>.GetInteger(qr, "reward_type"),
                    // reward_code
                    SQLiteTableUtil<MstLoginBonus>.GetString(qr, "reward_code"),
                    // reward_num
                    SQLiteTableUtil<MstLoginBonus>.GetInteger(qr, "reward_num")
                );
            }
        )[0];
    }

    /// <summary>
    /// ボーナス種別別に表示順でソートしてマスターデータを取得します。
    /// </summary>
    /// <param name="bonusType">ボーナス種別</param>
    /// <returns>エンティティの配列</returns>
    public static MstLoginBonus[] FindAllBonus(int bonusType)
    {
        // bonusType is bound to the ? placeholder rather than formatted into the SQL, and rows
        // come back sorted by num ascending. The table name comes from m_table.
        var tmp = SQLiteUtil.Find<MstLoginBonus>(
        string.Format("select * from {0} where bonus_type = ? order by num", m_table.TableName), 
        new object[] { bonusType },
        qr => {
            string mstCode = SQLiteTableUtil<MstLoginBonus>.GetString(qr, "code");
            return new MstLoginBonus(
                // num
                SQLiteTableUtil<MstLoginBonus>.GetInteger(qr, "num"),
                // name
                SQLiteTableUtil<MstLoginBonus>.GetString(qr, "name"),
                // code
                mstCode,
                // bonus_type
                SQLiteTableUtil<MstLoginBonus>.GetInteger(qr, "bonus_type"),
                // reward_type
                SQLiteTableUtil<MstLoginBonus>.GetInteger(qr, "reward_type"),
                // reward_code
                SQLiteTableUtil<MstLoginBonus>.GetString(qr, "reward_code"),
                // reward_num
                SQLiteTableUtil<MstLoginBonus>.GetInteger(qr, "reward_num")
            );
        });

        return tmp.ToArray();
    }
}
