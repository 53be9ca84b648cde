/*
 * Downloads a zip of asset bundles, writes each entry into the persistent data folder, then loads
 * one texture per name into the UI textures. Update runs a small state machine: DownloadZip starts
 * the coroutine and clears the state so it starts only once, and the coroutine's callback sets
 * DisplayTexture, which clears the state again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

public class AssetDownloaderTest : MonoBehaviour {

	public UITexture[] m_textures;

	/// <summary>
	/// Each name is both the bundle file name before ".unity3d" and the asset name inside it;
	/// m_textures needs at least three entries.
	/// </summary>
	string[] m_textureNames = new string[]{
		"ARC_0_1_0001", "ARC_0_1_0002", "ARC_0_1_0003"
	};

	Action m_currentState;

	void Start()
	{
		m_currentState = DownloadZip;
	}

	void Update()
	{
		if(m_currentState != null){
			m_currentState();
		}
	}

	public void DoTest()
	{
		m_currentState = DownloadZip;
	}

	void DownloadZip()
	{
		StartCoroutine(DownloadAssetBundle( () => 
		{
			m_currentState = DisplayTexture;
		}));
		m_currentState = null;
	}

	void DisplayTexture()
	{

		for(int count = 0; count < m_textureNames.Length; count++)
		{
			m_textures[count].mainTexture = LoadFromAssetBundle<Texture>(m_textureNames[count]);
		}


		m_currentState = null;
	}

	IEnumerator DownloadAssetBundle( Action callback )
	{
		string uri = "http://localhost:3000/dummy/UICharacter/ARC/ARC_iPhone.zip";
		var www = new WWW ( uri );
		yield return www;
		Belrador.System.Crypt.Zip.UnzipEach(www.bytes, /*callback:*/ (name, data) => 
		{
			var baseDir = Path.GetFullPath(Application.persistentDataPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			var path = Path.GetFullPath(Path.Combine(baseDir, name));
			// Entries that resolve outside the data folder are logged and skipped, not written.
			if (!path.StartsWith(baseDir, StringComparison.Ordinal))
			{
				Debug.LogWarning("Skipping zip entry outside of the data folder: " + name);
				return;
			}
			var file = new FileStream(path, FileMode.Create);
			//読み込みバイトデータを書き込み
			file.Write(data, 0, data.Length);
			//ファイルを閉じる
			file.Close();
		});
		callback();
	}

	T LoadFromAssetBundle<T>( string name ) where T : UnityEngine.Object
	{
		string assetBundlePath = Path.Combine(Application.persistentDataPath, name + ".unity3d");
		Debug.Log ("assetBundlePath: " + assetBundlePath);
		var assetBundle = AssetBundle.CreateFromFile(assetBundlePath);
		var obj = assetBundle.Load(name, typeof(T));
		assetBundle.Unload(false);
		return obj as T;
	}
}
