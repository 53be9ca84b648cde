/*
 * Keeps the catalogue of downloadable asset bundles in the mst_content SQLite table and maps
 * between content categories, their path prefixes and their display names. ImportTableFromCSV
 * drops and recreates the table and keeps only rows for the current device's platform. For each
 * row it derives the category from the path prefix and the download URL from the CDN host, then
 * writes the rows through ImportTable. FindAll reads every row back, and FindNewContents returns
 * only bundles that are missing from the downloaded-asset table or recorded there at a lower
 * version. The category lookups search the one static Categories list and throw ApplicationError
 * when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Belrador.System.Exception;

public class MstContent : UnityAssetBundleBase
{
	/// <summary>
	/// Links one Category value to the path prefix its bundles start with (Name) and to a Japanese
	/// label; Name is also the key that paths are matched against.
	/// </summary>
	private class ContentsCategory
	{
		public MstContent.Category Category;

		public string Name;

		public string NameJapanese;

		public ContentsCategory(MstContent.Category category, string name, string nameJapanese)
		{
			this.Category = category;
			this.Name = name;
			this.NameJapanese = nameJapanese;
		}

		/// <summary>
		/// Joins the CDN host and the asset path with no separator added, so any slash between them
		/// has to come from the host string or the path itself.
		/// </summary>
		public string GetUrl(string assetPath)
		{
			return string.Format("{0}{1}", ServerInfo.CDNHost, assetPath);
		}
	}

	/// <summary>
	/// Members are numbered implicitly from NONE = 0 to Effect = 19 and stored as these integers in
	/// bundle_category, so inserting or reordering members changes how existing rows read back.
	/// </summary>
	public enum Category
	{
		NONE,
		BGM,
		Stage,
		CharacterUnit,
		Enemy,
		Gimmick,
		UICharacter,
		Icon,
		Weapon,
		Bless,
		ShortStory,
		Live2D,
		Image,
		Banner,
		BattleText,
		Tutorial,
		Movie,
		Voice,
		SE,
		Effect
	}

	public static readonly string PluralName = "MstContents";

	/// <summary>
	/// Set to an empty string for every row built from CSV; rows read from the table take it from
	/// the code column.
	/// </summary>
	private string code;

	private string hash;

	private int file_size;

	/// <summary>
	/// Order matters because every lookup uses List.Find, which returns the first match, and
	/// GetCategoryByPath matches by prefix. NONE has no entry, so asking for its name throws.
	/// </summary>
	private static List<MstContent.ContentsCategory> Categories = new List<MstContent.ContentsCategory>
	{
		new MstContent.ContentsCategory(MstContent.Category.BGM, "Sound/BGM", "音楽"),
		new MstContent.ContentsCategory(MstContent.Category.Stage, "Stage", "ステージ"),
		new MstContent.ContentsCategory(MstContent.Category.CharacterUnit, "CharacterUnit", "バトルに使用するキャラクターユニット"),
		new MstContent.ContentsCategory(MstContent.Category.Enemy, "Enemy", "バトルに使用するエネミー"),
		new MstContent.ContentsCategory(MstContent.Category.Gimmick, "Gimmick", "バトルに使用するギミック"),
		new MstContent.ContentsCategory(MstContent.Category.UICharacter, "UICharacter", "キャラクターユニットSD"),
		new MstContent.ContentsCategory(MstContent.Category.Icon, "Icon", "キャラクターユニットアイコン"),
		new MstContent.ContentsCategory(MstContent.Category.Weapon, "Weapon", "武器"),
		new MstContent.ContentsCategory(MstContent.Category.Bless, "Bless", "オーパーツ(姫さまの加護)"),
		new MstContent.ContentsCategory(MstContent.Category.ShortStory, "ShortStory", "寸劇"),
		new MstContent.ContentsCategory(MstContent.Category.Live2D, "Live2D", "姫さまLive2D"),
		new MstContent.ContentsCategory(MstContent.Category.Image, "Image", "キャラ/アイテム画像"),
		new MstContent.ContentsCategory(MstContent.Category.Banner, "Banner", "バナー"),
		new MstContent.ContentsCategory(MstContent.Category.BattleText, "BattleText", "バトル中に表示するテキスト"),
		new MstContent.ContentsCategory(MstContent.Category.Tutorial, "Tutorial", "チュートリアル"),
		new MstContent.ContentsCategory(MstContent.Category.Movie, "Movie", "ムービー"),
		new MstContent.ContentsCategory(MstContent.Category.Voice, "Sound/Voice", "ボイス"),
		new MstContent.ContentsCategory(MstContent.Category.SE, "Sound/SE", "サウンドエフェクト"),
		new MstContent.ContentsCategory(MstContent.Category.Effect, "Effect", "エフェクト")
	};

	/// <summary>
	/// bundle_name is the primary key; ImportTable and both readers use the columns in this same
	/// order.
	/// </summary>
	private static SQLiteTableUtil<MstContent> m_table = new SQLiteTableUtil<MstContent>("mst_content", new List<SQLiteTableUtil<MstContent>.ColumnInfo>
	{
		new SQLiteTableUtil<MstContent>.ColumnInfo
		{
			Name = "code",
			ColumnType = SQLiteTableUtil<MstContent>.ColType.Text
		},
		new SQLiteTableUtil<MstContent>.ColumnInfo
		{
			Name = "bundle_category",
			ColumnType = SQLiteTableUtil<MstContent>.ColType.Integer
		},
		new SQLiteTableUtil<MstContent>.ColumnInfo
		{
			Name = "bundle_name",
			ColumnType = SQLiteTableUtil<MstContent>.ColType.Text,
			IsPrimaryKey = true
		},
		new SQLiteTableUtil<MstContent>.ColumnInfo
		{
			Name = "bundle_version",
			ColumnType = SQLiteTableUtil<MstContent>.ColType.Integer
		},
		new SQLiteTableUtil<MstContent>.ColumnInfo
		{
			Name = "bundle_url",
			ColumnType = SQLiteTableUtil<MstContent>.ColType.Text
		},
		new SQLiteTableUtil<MstContent>.ColumnInfo
		{
			Name = "hash",
			ColumnType = SQLiteTableUtil<MstContent>.ColType.Text
		},
		new SQLiteTableUtil<MstContent>.ColumnInfo
		{
			Name = "file_size",
			ColumnType = SQLiteTableUtil<MstContent>.ColType.Integer
		}
	}, null);

	/// <summary>
	/// Field indexes within one CSV row laid out as path,version,hash,size.
	/// </summary>
	private static readonly int CSV_ASSET_PATH = 0;

	private static readonly int CSV_ASSET_VERSION = 1;

	private static readonly int CSV_ASSET_HASH = 2;

	private static readonly int CSV_ASSET_SIZE = 3;

	public string Code
	{
		get
		{
			return this.code;
		}
	}

	public string Hash
	{
		get
		{
			return this.hash;
		}
	}

	public int FileSize
	{
		get
		{
			return this.file_size;
		}
	}

	/// <summary>
	/// Throws ApplicationError when the stored integer is NONE or any value with no entry in
	/// Categories.
	/// </summary>
	public string CategoryName
	{
		get
		{
			return MstContent.GetCategoryName((MstContent.Category)this.bundle_category);
		}
	}

	public MstContent(string code, int bundle_category, string bundle_name, int bundle_version, string bundle_url, string hash, int file_size) : base(bundle_category, bundle_name, bundle_version, bundle_url)
	{
		this.code = code;
		this.hash = hash;
		this.file_size = file_size;
	}

	public override string ToString()
	{
		return string.Format("[MstContent: code={0}, hash={1}, file_size={2}]", new object[]
		{
			this.code,
			this.hash,
			this.file_size
		});
	}

	public static string GetCategoryName(MstContent.Category category)
	{
		MstContent.ContentsCategory contentsCategory = MstContent.Categories.Find((MstContent.ContentsCategory c) => c.Category == category);
		if (contentsCategory == null)
		{
			throw new ApplicationError("Unsupported category : " + category);
		}
		return contentsCategory.Name;
	}

	public static MstContent.Category GetCategoryByName(string categoryName)
	{
		// Exact, case-sensitive match against the path prefix, so 'Sound/BGM' resolves to BGM but
		// 'BGM' alone throws.
		MstContent.ContentsCategory contentsCategory = MstContent.Categories.Find((MstContent.ContentsCategory c) => c.Name == categoryName);
		if (contentsCategory == null)
		{
			throw new ApplicationError("Unsupported category name : " + categoryName);
		}
		return contentsCategory.Category;
	}

	public static string GetCategoryNameJapanese(MstContent.Category category)
	{
		MstContent.ContentsCategory contentsCategory = MstContent.Categories.Find((MstContent.ContentsCategory c) => c.Category == category);
		if (contentsCategory == null)
		{
			throw new ApplicationError("Unsupported category : " + category);
		}
		return contentsCategory.NameJapanese;
	}

	private static MstContent.Category GetCategoryByPath(string path)
	{
		// Prefix test in list order: 'Sound/Voice/v01_Android.zip' starts with 'Sound/Voice' and
		// yields Voice, while a path that starts with none of the prefixes throws.
		MstContent.ContentsCategory contentsCategory = MstContent.Categories.Find((MstContent.ContentsCategory c) => path.StartsWith(c.Name));
		if (contentsCategory == null)
		{
			throw new ApplicationError("Unsupported category for url : " + path);
		}
		return contentsCategory.Category;
	}

	private string GetSubCategoryName()
	{
		// Captures the directory just before a final segment ending in .zip, so for
		// '.../Sound/Voice/v01.zip' group 1 is 'Voice'. The leading '.+/' needs at least one more
		// slash before that directory, so 'Voice/v01.zip' alone fails and throws.
		Regex regex = new Regex(".+/([^\\/]+)\\/[^\\/]+\\.zip$");
		Match match = regex.Match(base.BundleUrl);
		if (match.Success)
		{
			return match.Groups[1].Value;
		}
		throw new ApplicationError("Unknown sub category for url: " + base.BundleUrl);
	}

	public static string TableName
	{
		get
		{
			return MstContent.m_table.TableName;
		}
	}

	public static void CreateTable()
	{
		MstContent.m_table.CreateTable();
	}

	public static void DropTable()
	{
		MstContent.m_table.DropTable();
	}

	public static bool IsTableExists()
	{
		return MstContent.m_table.IsTableExists();
	}

	public static void ImportTable(MstContent[] masterData, Action<float> progressFunc)
	{
		MstContent.m_table.ImportTable(masterData, (MstContent mst) => new object[]
		{
			mst.Code,
			mst.BundleCategory,
			mst.BundleName,
			mst.BundleVersion,
			mst.BundleUrl,
			mst.Hash,
			mst.FileSize
		}, progressFunc, false);
	}

	public static void ImportTableFromCSV(string csvData, Action<float> progressFunc, Action callback)
	{
		// The table is emptied before any row is parsed, so a malformed row that throws below
		// leaves the table recreated but empty, and callback is not called.
		MstContent.DropTable();
		MstContent.CreateTable();
		List<MstContent> list = new List<MstContent>();
		// Splitting on '\n' leaves a trailing '\r' on CRLF input, which is stripped below; blank
		// lines, such as the one after a final newline, are skipped.
		string[] lines = csvData.Split(new char[]
		{
			'\n'
		});
		foreach (string line in lines)
		{
			string trimmedLine = line.Replace("\n", string.Empty);
			trimmedLine = line.Replace("\r", string.Empty);
			if (trimmedLine.Length != 0)
			{
				string[] columns = trimmedLine.Split(new char[]
				{
					','
				});
				// Only bundles for the running platform are kept: an iPhone keeps paths ending in
				// '_iPhone.zip', and every other device keeps '_Android.zip'.
				string assetPath = columns[MstContent.CSV_ASSET_PATH];
				if (ClientInfo.DeviceType.IsIPhone)
				{
					if (!assetPath.EndsWith("_iPhone.zip"))
					{
						continue;
					}
				}
				else if (!assetPath.EndsWith("_Android.zip"))
				{
					continue;
				}
				// This result has no null check; a path that matches no prefix is rejected first
				// by GetCategoryByPath, because that argument is evaluated before GetUrl is called
				// on this result.
				MstContent.ContentsCategory contentsCategory = MstContent.Categories.Find((MstContent.ContentsCategory c) => assetPath.StartsWith(c.Name));
				// Example: 'Stage/s01_Android.zip,3,h,1024' on Android gives category Stage,
				// version 3, hash 'h', size 1024, and a URL made of the CDN host followed by the
				// path. int.Parse throws on a non-numeric size, and fewer than four fields throw
				// when indexed.
				list.Add(new MstContent(string.Empty, (int)MstContent.GetCategoryByPath(columns[MstContent.CSV_ASSET_PATH]), columns[MstContent.CSV_ASSET_PATH], columns[MstContent.CSV_ASSET_VERSION].ToInteger(), contentsCategory.GetUrl(columns[MstContent.CSV_ASSET_PATH]), columns[MstContent.CSV_ASSET_HASH], int.Parse(columns[MstContent.CSV_ASSET_SIZE])));
			}
		}
		MstContent[] contents = list.ToArray();
		MstContent.ImportTable(contents, progressFunc);
		callback();
	}

	public static MstContent[] FindAll()
	{
		return MstContent.m_table.All(delegate(SQLiteQuery qr)
		{
			string contentCode = SQLiteTableUtil<MstContent>.GetString(qr, "code");
			int bundleCategory = SQLiteTableUtil<MstContent>.GetInteger(qr, "bundle_category");
			string bundleName = SQLiteTableUtil<MstContent>.GetString(qr, "bundle_name");
			int bundleVersion = SQLiteTableUtil<MstContent>.GetInteger(qr, "bundle_version");
			string bundleUrl = SQLiteTableUtil<MstContent>.GetString(qr, "bundle_url");
			string contentHash = SQLiteTableUtil<MstContent>.GetString(qr, "hash");
			int fileSize = SQLiteTableUtil<MstContent>.GetInteger(qr, "file_size");
			return new MstContent(contentCode, bundleCategory, bundleName, bundleVersion, bundleUrl, contentHash, fileSize);
		});
	}

	public static MstContent[] FindNewContents()
	{
		// Returns every bundle except those already downloaded at an equal or newer version,
		// matching bundle_name against asset_path. Example: a bundle at version 3 is returned when
		// its path is recorded at version 2 or not at all, and left out at version 3 or higher.
		IEnumerable<MstContent> list = SQLiteUtil.Find<MstContent>(string.Format("\n\t\t\tselect\n\t\t\t  *\n\t\t\tfrom\n\t\t\t  {0}\n\t\t\twhere\n\t\t\t  bundle_name IN (\n\t\t\t  select\n\t\t\t    bundle_name\n\t\t\t  from\n\t\t\t    mst_content\n\t\t\t  EXCEPT\n\t\t\t  select\n\t\t\t    mst.bundle_name\n\t\t\t  from\n\t\t\t    {0} mst,\n\t\t\t    {1} dl\n\t\t\t  where\n\t\t\t    mst.bundle_name = dl.asset_path and\n    \t\t\tmst.bundle_version <= dl.version\n\t\t\t  )", new object[]
		{
			MstContent.m_table.TableName,
			DownloadedAsset.TableName
		}), null, delegate(SQLiteQuery qr)
		{
			string contentCode = SQLiteTableUtil<MstContent>.GetString(qr, "code");
			int bundleCategory = SQLiteTableUtil<MstContent>.GetInteger(qr, "bundle_category");
			string bundleName = SQLiteTableUtil<MstContent>.GetString(qr, "bundle_name");
			int bundleVersion = SQLiteTableUtil<MstContent>.GetInteger(qr, "bundle_version");
			string bundleUrl = SQLiteTableUtil<MstContent>.GetString(qr, "bundle_url");
			string contentHash = SQLiteTableUtil<MstContent>.GetString(qr, "hash");
			int fileSize = SQLiteTableUtil<MstContent>.GetInteger(qr, "file_size");
			return new MstContent(contentCode, bundleCategory, bundleName, bundleVersion, bundleUrl, contentHash, fileSize);
		});
		return list.ToArray<MstContent>();
	}
}
