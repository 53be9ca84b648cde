/*
 * Represents one row of the evolve-recipe master table and moves it to and from a local SQLite
 * table through the static SQLiteTableUtil helper m_table. A recipe links an origin code to an
 * evolved code, with a gold amount, an evolve type, a target type, and up to five material slots.
 * Each material slot is a type, code and count triple stored as flat fields. ImportTable writes
 * instances as positional value arrays. FindByCode, FindAll and FindByUnitCode rebuild instances
 * from query rows by column name. GetEvolveMaterials turns the flat slots into a compact array for
 * callers.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat;
using CodeStage.AntiCheat.ObscuredTypes;

//
// マスターデータ`mst_evolve_recipe`に１行分に相当するモデルクラス
//
public class MstEvolveRecipe {
    // シリアライズ対応のクラス名
    public static readonly string PluralName = "MstEvolveRecipes";

	// ユニット進化タイプ
	public enum EvolveTypeEnum {
		/// <summary>
		/// Members carry fixed numbers because evolve_type is stored as a plain int. Renumbering a
		/// member would change which stored value it matches.
		/// </summary>
		Normal = 1,		// 通常進化
		Super = 2,		// 超進化
	}

	// ユニット進化素材アイテムタイプ
	public enum MaterialTypeEnum {
		/// <summary>
		/// Numbered from 1 like the other enums here. GetEvolveMaterials does not pass slot types
		/// into EvolveMaterial, so these values are only reachable through the MaterialTypeN
		/// properties.
		/// </summary>
		EvolveMaterial = 1,		// 進化素材
		EvolveItem = 2,			// 超進化アイテム
		Unit = 3,				// ユニット
		Weapon = 4,				// 武器
	}

	// 進化して作成されるアイテムタイプ
	public enum TargetTypeEnum {
		/// <summary>
		/// Starts at 1, so a zero target_type matches no member.
		/// </summary>
		Unit = 1,		// ユニット
		Weapon = 2,		// 武器
	}

    // PRIVATE MEMBERS 
    //----------------------------------------------------------------------

	private string code;
	/// <summary>
	/// Raw int read from the Integer column evolve_type. Compare it against EvolveTypeEnum through
	/// a cast.
	/// </summary>
	private int evolve_type;
	private int gold;
	private int target_type;
	/// <summary>
	/// This is the lookup key for FindByUnitCode, which accepts at most one recipe per origin code.
	/// </summary>
	private string origin_master_code;
	private string evolved_master_code;
	/// <summary>
	/// Five material slots follow as type, code and count triples. GetEvolveMaterials treats a slot
	/// as used only when its code is neither null nor empty.
	/// </summary>
	private int material_type1;
	private string material_code1;
	private int material_num1;
	private int material_type2;
	private string material_code2;
	private int material_num2;
	private int material_type3;
	private string material_code3;
	private int material_num3;
	private int material_type4;
	private string material_code4;
	private int material_num4;
	private int material_type5;
	private string material_code5;
	private int material_num5;
	private EvolveMaterial[] m_evolveMaterial;

	//
	// プロパティ
	//  

	public string Code {
		get { return this.code; }
		set { this.code = value; }
	}

	public int EvolveType {
		get { return this.evolve_type; }
		set { this.evolve_type = value; }
	}

	public int Gold {
		get { return this.gold; }
		set { this.gold = value; }
	}

	public int TargetType {
		get { return this.target_type; }
		set { this.target_type = value; }
	}

	public string OriginMasterCode {
		get { return this.origin_master_code; }
		set { this.origin_master_code = value; }
	}

	public string EvolvedMasterCode {
		get { return this.evolved_master_code; }
		set { this.evolved_master_code = value; }
	}

	public int MaterialType1 {
		get { return this.material_type1; }
		set { this.material_type1 = value; }
	}

	public string MaterialCode1 {
		get { return this.material_code1; }
		set { this.material_code1 = value; }
	}

	public int MaterialNum1 {
		get { return this.material_num1; }
		set { this.material_num1 = value; }
	}

	public int MaterialType2 {
		get { return this.material_type2; }
		set { this.material_type2 = value; }
	}

	public string MaterialCode2 {
		get { return this.material_code2; }
		set { this.material_code2 = value; }
	}

	public int MaterialNum2 {
		get { return this.material_num2; }
		set { this.material_num2 = value; }
	}

	public int MaterialType3 {
		get { return this.material_type3; }
		set { this.material_type3 = value; }
	}

	public string MaterialCode3 {
		get { return this.material_code3; }
		set { this.material_code3 = value; }
	}

	public int MaterialNum3 {
		get { return this.material_num3; }
		set { this.material_num3 = value; }
	}

	public int MaterialType4 {
		get { return this.material_type4; }
		set { this.material_type4 = value; }
	}

	public string MaterialCode4 {
		get { return this.material_code4; }
		set { this.material_code4 = value; }
	}

	public int MaterialNum4 {
		get { return this.material_num4; }
		set { this.material_num4 = value; }
	}

	public int MaterialType5 {
		get { return this.material_type5; }
		set { this.material_type5 = value; }
	}

	public string MaterialCode5 {
		get { return this.material_code5; }
		set { this.material_code5 = value; }
	}

	public int MaterialNum5 {
		get { return this.material_num5; }
		set { this.material_num5 = value; }
	}

    //----------------------------------------------------------------------

   //
    // このモデルが属するテーブルの定義
    //======================================================================
    private static SQLiteTableUtil<MstEvolveRecipe> m_table = new SQLiteTableUtil<MstEvolveRecipe>(
		"mst_evolve_recipes",
		new List<SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo> {
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Text, IsPrimaryKey = true },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "evolve_type", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "gold", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "target_type", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "origin_master_code", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Text },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "evolved_master_code", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Text },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "material_type1", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "material_code1", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Text },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "material_num1", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "material_type2", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "material_code2", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Text },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "material_num2", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "material_type3", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "material_code3", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Text },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "material_num3", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "material_type4", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "material_code4", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Text },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "material_num4", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "material_type5", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "material_code5", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Text },
			new SQLiteTableUtil<MstEvolveRecipe>.ColumnInfo { Name = "material_num5", ColumnType = SQLiteTableUtil<MstEvolveRecipe>.ColType.Integer },
		},
		null
	);

    //
    // コンストラクタ
    //
	public MstEvolveRecipe(string code, int evolve_type, int gold, int target_type, string origin_master_code, string evolved_master_code, int material_type1, string material_code1, int material_num1, int material_type2, string material_code2, int material_num2, int material_type3, string material_code3, int material_num3, int material_type4, string material_code4, int material_num4, int material_type5, string material_code5, int material_num5) {
		// The parameter order matches the column order in m_table and the row readers in the three
		// finders, which call this constructor positionally. Adding or moving a column means
		// changing the field list, this constructor, the ImportTable array and every reader
		// together.
		this.code = code;
		this.evolve_type = evolve_type;
		this.gold = gold;
		this.target_type = target_type;
		this.origin_master_code = origin_master_code;
		this.evolved_master_code = evolved_master_code;
		this.material_type1 = material_type1;
		this.material_code1 = material_code1;
		this.material_num1 = material_num1;
		this.material_type2 = material_type2;
		this.material_code2 = material_code2;
		this.material_num2 = material_num2;
		this.material_type3 = material_type3;
		this.material_code3 = material_code3;
		this.material_num3 = material_num3;
		this.material_type4 = material_type4;
		this.material_code4 = material_code4;
		this.material_num4 = material_num4;
		this.material_type5 = material_type5;
		this.material_code5 = material_code5;
		this.material_num5 = material_num5;
    }

	/// <summary>
	/// Collects the used material slots into a new array on every call. Slots are visited in fixed
	/// order from 1 to 5.
	/// </summary>
	public EvolveMaterial[] GetEvolveMaterials()
	{
        List<EvolveMaterial> materials = new List<EvolveMaterial>();

		// An empty slot is skipped rather than ending the scan, so gaps are allowed. If only slots
		// 1 and 3 have codes, the result has two entries: slot 1's, then slot 3's.
		if(!string.IsNullOrEmpty(this.material_code1))
		{
			// Only the code and count go into EvolveMaterial. MaterialType1 is not passed along,
			// and the same holds for the other slots.
			materials.Add(new EvolveMaterial(MaterialCode1, MaterialNum1));
		}
		if(!string.IsNullOrEmpty(this.material_code2))
		{
			materials.Add(new EvolveMaterial(MaterialCode2, MaterialNum2));
		}
		if(!string.IsNullOrEmpty(this.material_code3))
		{
			materials.Add(new EvolveMaterial(MaterialCode3, MaterialNum3));
		}
		if(!string.IsNullOrEmpty(this.material_code4))
		{
			materials.Add(new EvolveMaterial(MaterialCode4, MaterialNum4));
		}
		if(!string.IsNullOrEmpty(this.material_code5))
		{
			materials.Add(new EvolveMaterial(MaterialCode5, MaterialNum5));
		}

        // When no slot has a code, the result is an empty array, not null.
        return materials.ToArray();
    }

    // OTHER METHODS
    //----------------------------------------------------------------------
    public override string ToString() {
        // Formats every column field in declaration order for logging.
        return string.Format("[MstEvolveRecipr: code={0}, evolve_type={1}, gold={2}, target_type={3}, origin_master_code={4}, evolved_master_code={5}, material_type1={6}, material_code1={7}, material_num1={8}, material_type2={9}, material_code2={10}, material_num2={11}, material_type3={12}, material_code3={13}, material_num3={14}, material_type4={15}, material_code4={16}, material_num4={17}, material_type5={18}, material_code5={19}, material_num5={20}]", code, evolve_type, gold, target_type, origin_master_code, evolved_master_code, material_type1, material_code1, material_num1, material_type2, material_code2, material_num2, material_type3, material_code3, material_num3, material_type4, material_code4, material_num4, material_type5, material_code5, material_num5);
    }

	//----
	// テーブル操作
	//----

    public static void CreateTable()
    {
        // Builds the table mst_evolve_recipes from the column list in m_table, with code declared
        // as the primary key.
        m_table.CreateTable();
    }

    public static void DropTable()
    {
        // Removes the table through m_table. CreateTable has to run again before importing.
        m_table.DropTable();
    }

    public static void ImportTable(MstEvolveRecipe[] masterData, Action<float> progressFunc)
    {
        // Each recipe is flattened into an object array whose order mirrors the column list of
        // m_table. Reordering either one without the other would put values into the wrong
        // columns. progressFunc and the trailing false are handed through unchanged.
        m_table.ImportTable(masterData, mst => new object[] { 
						mst.Code, mst.EvolveType, mst.Gold, mst.TargetType, mst.OriginMasterCode, mst.EvolvedMasterCode, mst.MaterialType1, mst.MaterialCode1, mst.MaterialNum1, mst.MaterialType2, mst.MaterialCode2, mst.MaterialNum2, mst.MaterialType3, mst.MaterialCode3, mst.MaterialNum3, mst.MaterialType4, mst.MaterialCode4, mst.MaterialNum4, mst.MaterialType5, mst.MaterialCode5, mst.MaterialNum5, 
		}, progressFunc, false);
    }

    //----------------------------------------------------------------------
    // アクセサー
    //======================================================================

	/// <summary>
	///  code で 検索する
	/// </summary>
	public static MstEvolveRecipe FindByCode(string code) {
        // Row values are read by column name, so the reader does not depend on column position.
        // Because code is the primary key, at most one row can match. Element [0] is taken with no
        // empty-result check, unlike FindByUnitCode.
        return m_table.FindByCode(code,qr => new MstEvolveRecipe(
		SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "code"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "evolve_type"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "gold"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "target_type"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "origin_master_code"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "evolved_master_code"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type1"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code1"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num1"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type2"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code2"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num2"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type3"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code3"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num3"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type4"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code4"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num4"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type5"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code5"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num5")
		))[0];
	}

	/// <summary>
	/// 全レコードを得る
	/// </summary>
	public static MstEvolveRecipe[] FindAll() {
		// Builds one recipe per row, in whatever order m_table.All yields them. No filtering or
		// sorting happens here.
		return m_table.All(qr => new MstEvolveRecipe(
		SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "code"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "evolve_type"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "gold"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "target_type"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "origin_master_code"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "evolved_master_code"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type1"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code1"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num1"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type2"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code2"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num2"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type3"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code3"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num3"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type4"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code4"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num4"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type5"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code5"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num5")
		));
	}

	public static MstEvolveRecipe FindByUnitCode(string originUnitCode) {
        // Runs raw SQL through SQLiteUtil with a ? placeholder, so originUnitCode is bound as a
        // parameter rather than spliced into the text. The table name comes from
        // m_table.TableName.
        var recipes = SQLiteUtil.Find<MstEvolveRecipe>(
			string.Format("select * from {0} where origin_master_code = ?", m_table.TableName)
		    , new object[] { originUnitCode }
		    , qr => new MstEvolveRecipe(
				SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "code"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "evolve_type"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "gold"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "target_type"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "origin_master_code"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "evolved_master_code"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type1"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code1"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num1"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type2"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code2"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num2"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type3"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code3"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num3"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type4"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code4"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num4"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_type5"), SQLiteTableUtil<MstEvolveRecipe>.GetString(qr, "material_code5"), SQLiteTableUtil<MstEvolveRecipe>.GetInteger(qr, "material_num5")
				)).ToArray();
		// Several recipes sharing one origin code are not resolved by picking one. Instead an
		// ApplicationError is thrown.
		if (recipes.Length > 1) {
			throw new Belrador.System.Exception.ApplicationError("進化レシピが複数マッチしました");
		}
		// With no matching recipe the method returns null, so callers must check for it before
		// use.
		if (recipes.Length == 0) {
			return null;
		}
		return recipes[0];
	}
}
