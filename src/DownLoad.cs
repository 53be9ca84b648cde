/*
 * Downloads an asset bundle through Unity's cache and instantiates an asset from it. Start
 * launches a coroutine that waits for the cache, loads BundleURL under the given version, and
 * creates either the bundle's main asset or the asset named by AssetName. It then unloads the
 * bundle but keeps the created objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//AssetBundleのロード、実体化を行う

public class DownLoad : MonoBehaviour {
	//ダウンロードするAssetBundleのURL
	public string BundleURL;
	//読みこむアセットの名前
	public string AssetName;
	
	//ロードするAssetBundleのバージョン(他のバージョンがキャッシュされていた場合は自動で削除される毎回違う値を使用するとキャッシュがすぐいっぱいになる)
	public int version = 2;
	
	//実体化する
	void Start () {
		//同期的に行うとアプリケーションが固まるのでコルーチンをつかって非同期的に行う
		StartCoroutine(DownloadAndCache());
	}
	
	/// <summary>
	/// Only sets the fields that the coroutine reads and starts nothing. A call made after the
	/// coroutine has read BundleURL changes nothing.
	/// </summary>
	public void StartDownload(string str)
	{
		BundleURL = str;
		AssetName = string.Empty;
	}
	
	
	IEnumerator DownloadAndCache (){
		
		// Cashingシステムの上に乗ったWWWクラス。
		//引数はURLとBundleバージョン
		//Bundleバージョンは、アプリケーション自体のバージョンではない
		//ダウンロードするアセットがかわったときに変更できる
		while (!Caching.ready) {
			yield return null;
		}

		using (WWW www = WWW.LoadFromCacheOrDownload (BundleURL, version)) {
			//アセットを待つ
			yield return www;
			
			// エラーチェックを行う
			if (www.error != null) {
				// Throwing ends the coroutine, so nothing is instantiated.
				throw new Exception ("WWWダウンロードにエラーがありました:" + www.error);
			}
		
			//ダウンロードしたAssetBundleを使ってゲームオブジェクトを生成する
			var bundle = www.assetBundle;
			//assetの名前が指定されていなければmainAssetを実体化
			if (AssetName == string.Empty) {
				// An empty AssetName, which StartDownload sets, selects the main asset.
				Instantiate (bundle.mainAsset);
			} 
			//assetの名前が指定されていれば指定されたものを実体化
			else {
				Instantiate (bundle.Load (AssetName));
			}
		
			//AssetBudle自体のメモリを解放する。ここのパラメーターは常にfalseで良いかと。 
			bundle.Unload (false);
		}
		
	}
	
}
