/*
 * Keeps key strings encrypted inside a ScriptableObject asset. Each property setter encrypts the
 * plain text with Rijndael (128-bit key, CBC, PKCS7) and stores it as Base64, and each getter
 * reverses that. The cipher key comes from the static EncryptedDataStore.key, cut or zero-padded
 * to 16 bytes, so it must be set before any property is read or written. The IV lives in the
 * serialized iv field. EncryptedData loads the runtime asset once and also offers loaders by asset
 * path.
 */
using System.Security.Cryptography;
using System;
using System.Text;
using UnityEngine;

public class EncryptedData
{
    /// <summary>
    /// Returns the instance loaded by the static constructor, or null when the Resources asset is
    /// missing or is not an EncryptedDataStore.
    /// </summary>
    public static EncryptedDataStore store
    {
        get
        {
            return s_dataStore;
        }
    }

    private static EncryptedDataStore s_dataStore;

    static EncryptedData()
    {
        s_dataStore = Resources.Load("Config/EncryptedDataStore") as EncryptedDataStore;
    }

    /// <summary>開発者用StoreObject取得</summary>
    public static EncryptedDataStore GetDevelopment()
    {
        var path = "Assets/Resources/Config/EncryptedDataStore.asset";
        var obj  = Resources.LoadAssetAtPath(path,typeof(EncryptedDataStore));
        return obj as EncryptedDataStore;
    }

    /// <summary>本番用SetObject取得</summary>
    public static EncryptedDataStore GetProduction()
    {
        // Unity上でしかEditor側スクリプトではリソースパスを扱えないので暗号化データ格納場所を
        // ハードコードする。
        var path = "Assets/Editor/EncryptSetting/Production/EncryptedDataStore.asset";
        var obj  = Resources.LoadAssetAtPath<EncryptedDataStore>(path);
 
        return obj;
    }
}
//暗号を解除、キーを取得するために使用するScriptableObject
//Resources/Config/EncryptedDataStore.assetからロードする
public class EncryptedDataStore : ScriptableObject
{
    //初期化ベクトル
    [SerializeField]
    private byte[] iv;
    
    //マスターDBファイルを暗号化するときのキー
    [SerializeField]
    private string m_databaseKey;
    
    //CSVを暗号化するときのキー
    [SerializeField]
    private string m_csvPass;
    
    //リクエストを生成するときの公開鍵
    [TextArea]
    [SerializeField]
    private string m_requestKey;
    
    //レスポンスを暗号化するとき、復号化するときに使用する秘密鍵
    [SerializeField]
    [TextArea]
    private string m_responseKey;


    /// <summary>
    /// Shared by every instance and read on each encrypt or decrypt, so changing it switches the
    /// key for all later reads and writes. While it is null, Encoding.UTF8.GetBytes throws
    /// ArgumentNullException.
    /// </summary>
    public static string key = null;

    /// <summary>
    /// マスターDBのパスフレーズ
    /// </summary>
    public string DatabaseKey
    {
        get
        {
            return dec(m_databaseKey);
        }
        set
        {
            m_databaseKey = enc(value);
        }
    }

    /// <summary>
    /// CSVファイル用のパスフレーズ
    /// </summary>
    public string CsvPass
    {
        get
        {
            return dec(m_csvPass);
        }
        set
        {
            m_csvPass = enc(value);
        }
    }
    /// <summary>
    /// リクエスト暗号用公開キー
    /// </summary>
    public string PublicKeyForRequest
    {
        get
        {
            return dec(m_requestKey);
        }
        set
        {
            m_requestKey = enc(value);
        }
    }

    /// <summary>
    ///  レスポンス暗号用秘密鍵
    /// </summary>
    public string SecretKeyForResponse
    {
        get
        {
            return dec(m_responseKey);
        }
        set
        {
            m_responseKey = enc(value);
        }
    }

    #region private methods ******************************

    /// <summary>
    /// Null and empty strings pass through unencrypted, and dec mirrors this, so they round-trip as
    /// themselves. Example: "abc" is 3 bytes, padded to one 16-byte block, giving 24 Base64
    /// characters.
    /// </summary>
    private string enc(string str)
    {
        if (str == null)
            return null;
        if (string.Empty == str)
            return string.Empty;

        var rijindael = GetRijindael();
        var bin  = Encoding.UTF8.GetBytes(str);

        using (var encryptor = rijindael.CreateEncryptor())
        {
            var encrypted = encryptor.TransformFinalBlock(bin, 0, bin.Length);
            var text      = Convert.ToBase64String(encrypted);
            return text;
        }
    }

    private string dec(string str)
    {
        if (str == null)
            return null;
        if (string.Empty == str)
            return string.Empty;

        var rijindael = GetRijindael();
        // Stored text that is not Base64 throws FormatException here. A wrong key or IV usually
        // fails the padding check in TransformFinalBlock with CryptographicException.
        var bin  = Convert.FromBase64String(str);

        using (var encryptor = rijindael.CreateDecryptor())
        {
            var encrypted = encryptor.TransformFinalBlock(bin, 0, bin.Length);
            var text      = Encoding.UTF8.GetString(encrypted);
            return text;
        }
    }

    /// <summary>Rijindael秘密鍵取得</summary>
    private RijndaelManaged GetRijindael()
    {
        var rijindael = new RijndaelManaged();
        rijindael.Padding   = PaddingMode.PKCS7;
        rijindael.Mode      = CipherMode.CBC;
        rijindael.KeySize   = 128;
        // The first call on a store without an IV generates one and keeps it in the field, and
        // every later call reuses it. Replacing the IV makes values encrypted earlier
        // undecryptable.
        if (iv == null)
        {
            rijindael.GenerateIV();
            iv = rijindael.IV;
        }
        else
        {
            rijindael.IV = iv;
        }
        // Set after KeySize. GetKey always yields 16 bytes, matching the 128-bit size.
        rijindael.Key = GetKey();
        return rijindael;
    }

    /// <summary>秘密鍵取得</summary>
    private byte[] GetKey()
    {
        // The key's UTF-8 bytes fill the first 16 slots. "abc" gives its 3 bytes followed by 13
        // zero bytes. Anything past 16 bytes is dropped, which can split a multi-byte character.
        var strKey = Encoding.UTF8.GetBytes(key);
        var data   = new byte[16];
        for(int i = 0; i < 16; i++)
        {
            if (i < strKey.Length)
            {
                data[i] = strKey[i];
            }
            else
            {
                data[i] = 0;
            }
        }
        return data; 
    }

    #endregion
}
