/*
 * Wraps Unity's synchronous, additive and asynchronous scene loads. It also runs WWW downloads
 * that retry with a growing wait and an asset bundle pipeline. In that pipeline, a main-thread
 * coroutine downloads each content item in turn and hands the bytes to an UnzipQueue. A worker
 * started through Loom takes items from the queue and passes them to the processor until the EOD
 * marker arrives. Finish or error is then reported back on the main thread. StartLoad and
 * DownloadAssetBundle destroy this object when they finish, and OnDestroy clears the lazily found
 * instance.
 */
using Belrador.System.Exception;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Collections;

public class SysLoad :
	MonoBehaviour
{
	/// <summary>
	/// Captures the last path segment when it contains a dot, so ".../b/file.zip" yields
	/// "file.zip". At least one character must come before the final slash.
	/// </summary>
	private static readonly Regex BASE_NAME_PATTERN = new Regex(@"^.+\/([^\/]+\.[^\/]+)$");

	private static GameObject m_LoadObject;
	public static GameObject LoadObject { get { return m_LoadObject; } }

	private static SysLoad m_instance;
	public static SysLoad Instance
	{
		get
		{
			// A generated object here is not marked DontDestroyOnLoad, unlike the one SoundManager
			// creates.
			if (null == m_instance)
			{
				m_instance = GameObject.FindObjectOfType<SysLoad>();

				if (null == m_instance)
				{
					var go = new GameObject("_SysLoad (Generated)");
					m_instance = go.AddComponent<SysLoad>();
				}
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Clearing the reference makes the next Instance access search or create again instead of
	/// returning a destroyed object.
	/// </summary>
	private void OnDestroy()
	{
		m_instance = null;
	}

	/// <summary>
	/// シーン変更（同期）
	/// </summary>
	/// <param name="str">シーン名を"File/"以外をつけて設定</param>
	public static void SceneLoad(string str)
	{
		Application.LoadLevel(str);
	}

	/// <summary>
	/// シーン変更（同期）
	/// </summary>
	/// <param name="index">ビルド設定画面で確認できるシーン番号</param>
	public static void SceneLoad(int index)
	{
		Application.LoadLevel(index);
	}

	public static void SceneLoadAdditive(string str)
	{
		Application.LoadLevelAdditive(str);
	}

	/// <summary>
	/// シーン変更（非同期）
	/// </summary>
	/// <param name="str">シーン名を"File/"以外をつけて設定</param>
	public static AsyncOperation SceneLoadAsync(string str)
	{
		AsyncOperation async = Application.LoadLevelAsync(str);
		return async;
	}

	/// <summary>
	/// シーン追加（非同期）
	/// </summary>
	/// <param name="str">シーン名</param>
	public static AsyncOperation SceneLoadAdditiveAsync(string str)
	{
		AsyncOperation async = Application.LoadLevelAdditiveAsync(str);
		return async;
	}

	/// <summary>
	/// 指定されたURLからテキストファイルを読み込む。
	/// </summary>
	/// <param name="url">DL先URL</param>
	/// <param name="callback">呼び出したいメソッド</param>
	public void DownloadText(string url, Action<string> callback, Action errorFunc = null, int retryCount = 5, float waitSec = 5)
	{
		// The response bytes are decoded as UTF-8 before the callback runs. The defaults allow
		// five retries with a 5 s base wait.
		StartCoroutine(Download_Impl(url, delegate(HttpBody body)
		{
			callback(body.text);
		}, errorFunc, retryCount, waitSec));
	}

	/// <summary>
	/// 指定されたURLからバイナリファイルを読み込む。
	/// </summary>
	/// <param name="url">DL先URL</param>
	/// <param name="callback">呼び出したいメソッド</param>
	public void DownloadBinary(string url, Action<byte[]> callback, Action errorFunc = null, int retryCount = 5, float waitSec = 5)
	{
		StartCoroutine(Download_Impl(url, delegate(HttpBody body)
		{
			callback(body.binary);
		}, errorFunc, retryCount, waitSec));
	}


	private class HttpBody
	{
		private byte[] m_body;

		public HttpBody(byte[] body)
		{
			m_body = body;
		}

		public byte[] binary { get { return m_body; } }

		public string text { get { return System.Text.Encoding.UTF8.GetString(binary); } }
	}


	private IEnumerator Download_Impl(string url, Action<HttpBody> callback, Action errorFunc, int retryCount, float retryWaitSec)
	{
		// Each failure waits retryWaitSec × (errorCount − 1). With retryCount 5 and 5 s, six
		// attempts wait 0, 5, 10, 15, 20 and 25 s, and the loop ends when errorCount reaches 6.
		int errorCount = 0;
		HttpBody body = null;

		do
		{
			// The using block disposes each WWW, including when a success breaks out of the loop.
			using (WWW www = new WWW(url))
			{
				yield return www;
				while (!www.isDone)
				{
					yield return www;
				}

				if (www.error != null)
				{
					// ダウンロードエラー
					errorCount++;
					Debug.LogWarning("*** ダウンロードエラー url: " + url + " error count: " + errorCount);
					yield return new WaitForSeconds(retryWaitSec * (errorCount - 1));
				}
				else
				{
					body = new HttpBody(www.bytes);
					break;
				}
			}
		} while (errorCount <= retryCount);

		// If errorFunc is given, only it runs. Otherwise a dialog offers Retry, which restarts the
		// whole download with a fresh count, or Abort, which goes to the Title scene.
		if (errorCount > retryCount)
		{
			// カウントオーバー
			if (errorFunc != null)
			{
				errorFunc();
				yield break;
			}
			ErrorDialog.OpenRetryOrAbortDialog(gameObject,
				"ダウンロードエラー",
				"ダウンロードに失敗しました。\n電波の良いところでダウンロードを行って下さい。",
				delegate ()
				{
					StartCoroutine(Download_Impl(url, callback, errorFunc, retryCount, retryWaitSec));
				},
				delegate ()
				{
					CommonUIMain.GotoNextScene("Title", true);
				});
			yield break;
		}

		callback(body);
	}

	public void StartLoad(string str)
	{
		// This object is destroyed once the asynchronous load completes.
		StartCoroutine(SceneLoadAsyncCorutine(str));
	}

	private IEnumerator SceneLoadAsyncCorutine(string str)
	{
		var async = Application.LoadLevelAsync(str);
		yield return async;

		Destroy(gameObject);
	}

	public IEnumerator DownloadAssetBundle(MstContent[] contents, Action<DownloadData> assetBundleProcessor, Action callback, Action skipFunc, Action resetFunc, Action errorFunc)
	{
		// The worker consumes items while this coroutine produces them. Each download starts only
		// after queue.Ready reports true.
		UnzipQueue queue = new UnzipQueue();
		Loom.RunAsync(UnzipThread(queue, assetBundleProcessor, callback, errorFunc));

		//配信データの列挙
		foreach (var content in contents)
		{
			string downloadUrl;
			try
			{
				// A bad bundle name is rethrown as ApplicationError carrying the content. The
				// exception ends this coroutine.
				downloadUrl = content.BundleUrl;
			}
			catch (InvalidAssetBundleNameError e)
			{
				throw new ApplicationError("contents 読込失敗: " + content, e);
			}

			Debug.Log(string.Format("Download STARTED: ({0}){1} [ver.{2}]", content.Code, downloadUrl, content.BundleVersion));

			while (!queue.Ready)
			{
				yield return null;
			}

			//バイナリDL
			int errorCount = 0;
			byte[] downloadedData = null;

			while (true)
			{
				using (WWW www = new WWW(downloadUrl))
				{
					yield return www;
					while (!www.isDone)
					{
						yield return www;
					}

					downloadedData = www.bytes;

					if (www.error != null)
					{   // ダウンロードエラー
						errorCount++;
						if (errorCount > 3)
						{
							break;
						}
						Debug.LogWarning("DownloadAssetBundle Error url: " + downloadUrl + " error count: " + errorCount);
						yield return new WaitForSeconds(5 * (errorCount - 1));
					}
					else
					{
						break;
					}
				}
			}

			if (errorCount > 3)
			{
				errorFunc();
				yield break;
			}

			// GetBaseName sits outside the try below, so its exception propagates unwrapped.
			string fileName = GetBaseName(downloadUrl);

			try
			{
				var categoryName = content.CategoryName;
				// The "category/" prefix is removed first. SUB_DIR_PATTERN's first group, when it
				// matches, becomes the subdirectory; otherwise the subdirectory is empty.
				var bundleName = content.BundleName.Replace(categoryName + "/", string.Empty);

				string subDirName = string.Empty;
				var m = PersistentAssetLoader.SUB_DIR_PATTERN.Match(bundleName);
				if (m.Success)
				{
					subDirName = m.Groups[1].Value;
				}

				queue.Enqueue(new DownloadData(content, subDirName, fileName, downloadedData));
			}
			catch (Exception e)
			{
				throw new ApplicationError("Zipファイルの展開に失敗しました。: " + downloadUrl, e);
			}

			// The managed heap is logged before and after a forced collection after each item is
			// queued.
			Debug.Log("Befor Mem(Mono Heap): " + System.GC.GetTotalMemory(false));
			System.GC.Collect();
			Debug.Log("After Mem(Mono Heap): " + System.GC.GetTotalMemory(false));

			Debug.Log("Download FINISHED");
		}

		//終端
		yield return null;

		//最後の要素を渡して終了
		queue.Enqueue(DownloadData.EOD);

		//終端
		while (!queue.Empty)
		{
			yield return null;
		}

		// The object is removed once the worker has drained the queue. Outside play mode,
		// DestroyImmediate is needed because Destroy cannot be used there.
		if (UnityEngine.Application.isPlaying)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		else
		{
			UnityEngine.Object.DestroyImmediate(gameObject);
		}
	}

	/// <summary>
	/// Zipを展開します。
	/// </summary>
	private Action UnzipThread(UnzipQueue queue, Action<DownloadData> onReceiveFunc, Action onFinishFunc, Action onErrorFunc)
	{
		// The returned delegate runs on Loom's worker. An exception from the processor is logged
		// and ends the loop. Either way, exactly one of the finish or error callbacks is queued to
		// the main thread.
		return delegate
		{
			bool error = false;
			while (true)
			{
				DownloadData val = queue.Dequeue();
				try
				{
					//途中抜け
					if (val == DownloadData.EOD)
					{
						break;
					}
					onReceiveFunc(val);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogException(e);

					error = true;
					break;
				}
			}

			//終了
			if (error)
			{
				Loom.QueueOnMainThread(onErrorFunc);
			}
			else
			{
				Loom.QueueOnMainThread(onFinishFunc);
			}
		};
	}

	private string GetBaseName(string url)
	{
		var m = BASE_NAME_PATTERN.Match(url);
		if (!m.Success)
		{
			throw new Exception("Unable to extract base name from url : " + url);
		}
		return m.Groups[1].Value;
	}

	/// <summary>
	/// デバイスに依存したURLを取得.
	/// </summary>
	/// <param name="targetName">バンドル名.</param>
	/// <returns>デバイスに依存したURLを返す.</returns>
	public static string GetBundleUrlForDevice(string targetName)
	{
		// nullチェック.
		if (targetName == null)
		{
			// A null name throws, which DownloadAssetBundle reports as an ApplicationError.
			throw new InvalidAssetBundleNameError(targetName);
		}

		// 正規表現で切り分け.
		Regex regex = new Regex("^(http://.+/)([^/]+)$");
		Match match = regex.Match(targetName);

		// マッチしなかったら加工しない.
		if (!match.Success)
		{
			Debug.LogWarning("URLが認識できなかったのでbundle_urlを変更しません url: " + targetName);
			return targetName;
		}

		// ホストとファイル名取得.
		string host = match.Groups[1].Value;
		string fileName = match.Groups[2].Value;
		string deviceUrl = targetName;
		// For device types other than iOS and Android, the URL is returned as given.
		if (ClientInfo.DeviceType == ClientInfo.DEVICE_iOS)
		{   // iOSの場合.
			deviceUrl = string.Format("{0}{1}_iPhone.unity3d", host, fileName);
		}
		else if (ClientInfo.DeviceType == ClientInfo.DEVICE_ANDROID)
		{   // Androidの場合.
			deviceUrl = string.Format("{0}{1}_Android.unity3d", host, fileName);
		}

		// デバイスに依存したURL返す.
		return deviceUrl;
	}
}
