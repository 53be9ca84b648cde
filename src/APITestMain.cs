using UnityEngine;
using UnityCommon;

public class APITestMain : BelradorUIMain 
{
	[SerializeField]
	GameObject m_panel1;
	[SerializeField]
	GameObject m_panel2;
	[SerializeField]
	GameObject m_panel3;
	[SerializeField]
	GameObject m_panel4;

	[SerializeField]
	ItemIcon[] m_itemIcons;

	UILabel m_userToken;
	UILabel m_newUser;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override System.Collections.IEnumerator Start()
	{
		yield return StartCoroutine( base.Start() );

		m_userToken = GameObject.Find("UserToken").GetComponent<UILabel>();
		m_newUser = GameObject.Find("NewUser").GetComponent<UILabel>();
		
		m_userToken.text = ClientInfo.UserToken.Value;
		m_newUser.text = ClientInfo.IsRegisteredUser.ToString();

		CommonUI.HideCommonUI();

		ShowPanel01();
	}

	void Update()
	{
	}

	public void ShowPanel01()
	{
		NGUITools.SetActive( m_panel1, true );
		NGUITools.SetActive( m_panel2, false );
		NGUITools.SetActive( m_panel3, false );
		NGUITools.SetActive( m_panel4, false );
	}
	public void ShowPanel02()
	{
		NGUITools.SetActive( m_panel1, false );
		NGUITools.SetActive( m_panel2, true );
		NGUITools.SetActive( m_panel3, false );
		NGUITools.SetActive( m_panel4, false );
	}
	public void ShowPanel03()
	{
		NGUITools.SetActive( m_panel1, false );
		NGUITools.SetActive( m_panel2, false );
		NGUITools.SetActive( m_panel3, true );
		NGUITools.SetActive( m_panel4, false );
	}
	public void ShowPanel04()
	{
		NGUITools.SetActive( m_panel1, false );
		NGUITools.SetActive( m_panel2, false );
		NGUITools.SetActive( m_panel3, false );
		NGUITools.SetActive( m_panel4, true );
	}

	public void DoMsgPackTest()
	{
	}

	public void DoRSAEncriptionTest()
	{
		new RSAEncriptionTest().DoTest();
	}

	public void DoRSADecryptionTest()
	{
		new RSADecryptionTest().DoTest();
	}

	public void DoAPITest()
	{
	}

	public void DoUUIDTest()
	{
		new UUIDTest().DoTest(/*reset:*/true);
	}

	public void DoUUIDTestWithoutReset()
	{
		new UUIDTest().DoTest(/*reset:*/false);
	}

	public static byte[] encryptedData;
	class RSAEncriptionTest
	{
		public void DoTest()
		{
		}
	}

	class RSADecryptionTest
	{
		public void DoTest()
		{
		}
	}

	class UUIDTest
	{
		public void DoTest(bool isReset)
		{
			if( isReset ) {
				ClientID.Reset();
			}

			Debug.Log( ClientID.GetUUID() );
		}
	}

	public void DoIfdefTest()
	{
#if LOCAL
		Debug.Log( "*** LOCAL" );
#else
		Debug.Log( "*** NOT LOCAL" );
#endif
	}

	public void DoAPI_UsersInit()
	{
		var server = Server.Instance;
		server.UsersInit(res => 
		{
			Debug.Log( "res: " + res );
		});
	}

	public void DoAPI_UsersNewPlay()
	{
		Server.Instance.UserNewPlay(res => 
		{
			Debug.Log( "res: " + res );
		});
	}

	public void DoAPI_Masters()
	{
		Server.Instance.Master(() => 
		{
			Debug.Log( "*** test" );
		}, 
		res => 
		{
			Debug.Log( "res: " + res );
			Belrador.System.API.MasterUnzippedData masters = Belrador.System.API.MasterUnzippedData.ExtractMastersFromZipData( res.Data.ZippedMasters );
			Debug.Log( "unzipped: " + masters );
		},
		null);
	}

	public void DoAPI_UsersRegist()
	{
	}

	public void DoAPI_UserInfo()
	{
		Server.Instance.UserInfo(res => 
		{
			Debug.Log( "res: " + res );
		});
	}

	public void DoAPI_QuestList()
	{
		Server.Instance.CurrentQuestList(1, res => 
		{
			Debug.Log( "res: " + res );
		});
	}

	public void DoAPI_PartyDetail()
	{
	}

	public void DoAPI_UnitList()
	{
		Server.Instance.UnitList(res => 
		{
			Debug.Log( "res: " + res );
			UnitIcon[] icons = this.gameObject.GetComponentsInChildren<UnitIcon>();
			icons[0].IconSource = res.Data.UnitList[0].ToUnit(); 
			icons[1].IconSource = res.Data.UnitList[1].ToUnit(); 
			icons[2].IconSource = res.Data.UnitList[2].ToUnit(); 
		});
	}

	public void DoAPI_ItemList()
	{
		DataManager.Instance.GetWeaponList(items => 
		{
			m_itemIcons[0].IconSource = items[0];
			m_itemIcons[1].IconSource = items[1];
			m_itemIcons[2].IconSource = items[2];
		});
	}

	public void DoAPI_WeaponsEqList()
	{
		Server.Instance.WeaponsEquippedList(res => 
		{
			Debug.Log( "res: " + res );
		});
	}

	public void DoAPI_PartyList()
	{
		DataManager.Instance.GetPartyList(partyList =>
		{
			Debug.Log( "str : " + partyList.ToStrings() );
		});
	}

	public void DoAPI_ReinforcementsList()
	{
		Server.Instance.ReinforcementsList(res => 
		{
			Debug.Log( "res: " + res );
		});
	}

	public void DoAPI_QuestStart()
	{
		Server.Instance.ReinforcementsList(reinforcementList => 
		{
			Debug.Log( "reinforcementList: " + reinforcementList );
			Server.Instance.QuestsStart("QUE_RUM_NORMAL_1_1_1", 1, reinforcementList.Data.Reinforcements[0].UserId ,questStartRes => 
			{
				Debug.Log( "questStart: " + questStartRes );
			}, () => 
			{
			});
		});
	}



	public void DoAPI_GachaUnit()
	{
		Server.Instance.Gacha("unit", "gacha_003", 1, 1, false, gachaRes => 
		{
			Debug.Log( "gachaRes: " + gachaRes );

		}, () => 
		{
		});
	}

	public void DoAPI_GachaUnit10()
	{
		Server.Instance.Gacha("unit", "gacha_003", 10, 10, false, gachaRes => 
		{
			Debug.Log( "gachaRes: " + gachaRes );
			
		}, () => 
		{
		});
	}

	public void DoAPI_GachaFriend()
	{
		Server.Instance.Gacha("friend", "gacha_001", 1, 1, false, gachaRes => 
		{
			Debug.Log( "gachaRes: " + gachaRes );
			
		}, () => 
		{
		});
	}

	public void DoAPI_GachaWeapon()
	{
		Server.Instance.Gacha("weapon", "gacha_004", 1, 1, false, gachaRes => 
		{
			Debug.Log( "gachaRes: " + gachaRes );
			
		}, () => 
		{
		});
	}

	public void DoAPI_GachaEvent()
	{
		Server.Instance.Gacha("event", "gacha_002", 1, 1, false, gachaRes => 
		{
			Debug.Log( "gachaRes: " + gachaRes );
			
		}, () => 
		{
		});
	}

	public void DoAPI_GachaSpecial()
	{
		Server.Instance.Gacha("special", "gacha_005", 1, 1, false, gachaRes => 
		{
			Debug.Log( "gachaRes: " + gachaRes );
			
		}, () => 
		{
		});
	}



	public void DoMD5()
	{
		var hasher = new System.Security.Cryptography.MD5CryptoServiceProvider();
		// ハッシュ値を算出
		var hash = hasher.ComputeHash( System.Text.Encoding.UTF8.GetBytes( "hoge" ) );
		hasher.Clear();

		// バイト配列を文字列に変換
		string str = System.BitConverter.ToString( hash ).ToLower().Replace( "-", string.Empty );
		// 出力
		Debug.Log( "hash: " + str );
	}

	public void DoZip()
	{
		var memory = new System.IO.MemoryStream();
		var zipOut = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream( memory );
		zipOut.Password = "password";

		var toBeZipped = new System.IO.MemoryStream( System.Text.Encoding.UTF8.GetBytes("てすとですよ") );
		var zipEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry( "zipEntry" );
		zipOut.PutNextEntry( zipEntry );
		ICSharpCode.SharpZipLib.Core.StreamUtils.Copy( toBeZipped, zipOut, new byte[2048] );
		zipOut.CloseEntry();

		zipOut.IsStreamOwner = false;
		zipOut.Close();

		Debug.Log( System.BitConverter.ToString( memory.ToArray() ) );
	}

	public void DoUnzip()
	{
		var toBeUnzipedFileStream = new System.IO.FileStream( "/Users/jdoe/Downloads/masters.zip", System.IO.FileMode.Open);
		var zipInputStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(toBeUnzipedFileStream);
		zipInputStream.Password = "password";

		var start = System.DateTime.Now;
		ICSharpCode.SharpZipLib.Zip.ZipEntry entry;
		while( (entry = zipInputStream.GetNextEntry()) != null ) {
			Debug.Log( string.Format( "Processing zipentry: {0} size: {1}, isCrypted: {2}", entry.Name, entry.Size, entry.IsCrypted ) );
			var unzipFileStream = new System.IO.MemoryStream();
			ICSharpCode.SharpZipLib.Core.StreamUtils.Copy( zipInputStream, unzipFileStream, new byte[1024] );
			Debug.Log( "unzipped: " + System.Text.Encoding.UTF8.GetString( unzipFileStream.ToArray() ) );
			var packer = new MsgPack.ObjectPacker(true);
			var unpacked = packer.Unpack<Belrador.System.API.MasterResponse>(unzipFileStream.ToArray());
			Debug.Log( "**** unzip : " + unpacked );

			unzipFileStream.Close();
		}
		Debug.Log( System.DateTime.Now - start );

		zipInputStream.Close();
		toBeUnzipedFileStream.Close();
	}

	#region SQLite test

	string templateDatabase
	{
		get{ return System.IO.Path.Combine(Application.streamingAssetsPath, "test.db"); }
	}

	string writableDatabase
	{
		get { return System.IO.Path.Combine(Application.persistentDataPath, "test.db");}
	}

	public void DoSQLiteKitInit()
	{
		SQLiteDB db = new SQLiteDB();

		db.Open(writableDatabase);
		db.Key("YOUR_DB_KEY");
		
		var query = new SQLiteQuery(db,@"
CREATE TABLE IF NOT EXISTS test_data (
	id INTEGER PRIMARY KEY AUTOINCREMENT, 
	name TEXT, 
	role TEXT
);");
		query.Step ();
		db.Close();
	}

	public void DoSQLiteKitTest()
	{
		SQLiteDB db = new SQLiteDB();

		db.Open(writableDatabase);
		db.Key("YOUR_DB_KEY");

		Debug.Log ("db: " + writableDatabase);

		var query = new SQLiteQuery(db, "SELECT * FROM test_data");
		while (query.Step())
		{
			Debug.Log (
				string.Format("{0}: {1} - {2}", 
				                     query.GetInteger("id"), 
				                     query.GetString("name"), 
				                     query.GetString("role")
				                     )
			);
		}
		// Cleanup: close all database connections.
		query.Release();
		db.Close();
	}


	public void DoSQLiteUpdateTest()
	{
		SQLiteDB db = new SQLiteDB();

		db.Open(writableDatabase);
		db.Key("YOUR_DB_KEY");

		var query = new SQLiteQuery(db,@"
INSERT INTO test_data (
	name,
	role
)
VALUES (
	'yamada',
	'planner'
);");
		query.Step ();
		Debug.Log ("Insert finished.");
		query.Release();
		db.Close();
	}

	#endregion SQLite test

	public void DoInstantiate()
	{
		var prefab = Resources.Load<GameObject>("Prefab/UI/Home/Princess1");
		var obj = (GameObject)GameObject.Instantiate((Object)prefab);
		obj.transform.localScale = Vector3.one;
	}

	public void ItemIconTest()
	{
		var tmp0001 = MstItem.FindByCode("ITEM_0001");
		m_itemIcons[0].IconSource = new Item
		{
			MstItemCode = tmp0001.Code,
			Lv = 0,
			ItemType = tmp0001.ItemType
		};

		var tmp0002 = MstItem.FindByCode("ITEM_0002");
		m_itemIcons[1].IconSource = new Item
		{
			MstItemCode = tmp0002.Code,
			Lv = 0,
			ItemType = tmp0002.ItemType
		};
		
		var tmp0003 = MstItem.FindByCode("ITEM_0003");
		m_itemIcons[2].IconSource = new Item
		{
			MstItemCode = tmp0003.Code,
			Lv = 0,
			ItemType = tmp0003.ItemType
		};
	}

	public void SortTest()
	{
	}
}
