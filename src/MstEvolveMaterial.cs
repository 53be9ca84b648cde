/*
 * Describes one evolution material by code, name and description, stored in the
 * mst_evolve_materials SQLite table keyed by code. It also implements the naming and icon
 * interfaces. Its numeric and protection members return fixed values, and both textures are
 * fetched from PersistentAssetLoader by the current Code each time they are read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MstEvolveMaterial : INamable, IIconSource, IIconTexture
{
	public static readonly string PluralName = "MstEvolveMaterials";

	private string code;

	private string name;

	private string description;

	private static SQLiteTableUtil<MstEvolveMaterial> m_table = new SQLiteTableUtil<MstEvolveMaterial>("mst_evolve_materials", new List<SQLiteTableUtil<MstEvolveMaterial>.ColumnInfo>
	{
		new SQLiteTableUtil<MstEvolveMaterial>.ColumnInfo
		{
			Name = "code",
			ColumnType = SQLiteTableUtil<MstEvolveMaterial>.ColType.Text,
			IsPrimaryKey = true
		},
		new SQLiteTableUtil<MstEvolveMaterial>.ColumnInfo
		{
			Name = "name",
			ColumnType = SQLiteTableUtil<MstEvolveMaterial>.ColType.Text
		},
		new SQLiteTableUtil<MstEvolveMaterial>.ColumnInfo
		{
			Name = "description",
			ColumnType = SQLiteTableUtil<MstEvolveMaterial>.ColType.Text
		}
	}, null);

	public string Code
	{
		get
		{
			return this.code;
		}
		set
		{
			this.code = value;
		}
	}

	public string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	public string Description
	{
		get
		{
			return this.description;
		}
		set
		{
			this.description = value;
		}
	}

	/// <summary>
	/// Fixed at 0, as are Rarity, Level and Job below; IsProtected returns false.
	/// </summary>
	public int ElementType
	{
		get
		{
			return 0;
		}
	}

	public int Rarity
	{
		get
		{
			return 0;
		}
	}

	public int Level
	{
		get
		{
			return 0;
		}
	}

	public int Job
	{
		get
		{
			return 0;
		}
	}

	public bool IsProtected
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Looked up again on every read, with no caching here; because Code is settable, changing it
	/// changes which icon and image are returned.
	/// </summary>
	public Texture IconTexture
	{
		get
		{
			return PersistentAssetLoader.GetEvolveMaterialIcon(this.Code);
		}
	}

	public Texture Image
	{
		get
		{
			return PersistentAssetLoader.GetEvolveMaterialImage(this.Code);
		}
	}

	public MstEvolveMaterial(string code, string name, string description)
	{
		this.code = code;
		this.name = name;
		this.description = description;
	}

	public override string ToString()
	{
		return string.Format("[MstEvolveMaterial: code={0}, name={1}, description={2}]", new object[]
		{
			this.code,
			this.name,
			this.description
		});
	}

	public static void CreateTable()
	{
		MstEvolveMaterial.m_table.CreateTable();
	}

	public static void DropTable()
	{
		MstEvolveMaterial.m_table.DropTable();
	}

	public static void ImportTable(MstEvolveMaterial[] masterData, Action<float> progressFunc)
	{
		MstEvolveMaterial.m_table.ImportTable(masterData, (MstEvolveMaterial mst) => new object[]
		{
			mst.Code,
			mst.Name,
			mst.Description
		}, progressFunc, false);
	}

	public static MstEvolveMaterial FindByCode(string code)
	{
		// Only the first element of the lookup result is returned, and it is indexed without a
		// check.
		return MstEvolveMaterial.m_table.FindByCode(code, delegate(SQLiteQuery qr)
		{
			string materialCode = SQLiteTableUtil<MstEvolveMaterial>.GetString(qr, "code");
			string materialName = SQLiteTableUtil<MstEvolveMaterial>.GetString(qr, "name");
			string materialDescription = SQLiteTableUtil<MstEvolveMaterial>.GetString(qr, "description");
			return new MstEvolveMaterial(materialCode, materialName, materialDescription);
		})[0];
	}
}
