/*
 * Test that loads one texture from an asset bundle file at a fixed path and shows it in two
 * UITextures, opening the bundle again for each of them.
 */
using UnityEngine;
using Belrador.System.Exception;


public class LoadAssetBundleTest : MonoBehaviour {

	public UITexture	m_texture;
	public UITexture	m_texture2;

	void Start()
	{
		m_texture.mainTexture = loadTexture();
		m_texture2.mainTexture = loadTexture();
	}

	Texture loadTexture()
	{
		// アセットバンドルファイルを読み込む(AssetBundleManager.CreateFromFileを使用)
		string textureName = "ARC_0_0_0002";
		string path = "/Users/ralledor/Library/Caches/DefaultCompany/Belrador/downloadAssetBundle/Icon/Face/ARC_0_0_0002.unity3d";

		var asset = AssetBundleManager.CreateFromFile (path);
		// A null bundle throws ApplicationError with the path in its message instead of returning
		// null.
		if (asset == null)
		{
			throw new ApplicationError ("Loading asset from AssetBundle failed : " + path);
		}

		// 読み込んだアセットバンドルから該当するアセットを読み込む
		return asset.Load (textureName, typeof(Texture)) as Texture;
	}
}
