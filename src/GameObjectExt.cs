using UnityEngine;

/// <summary>
/// ゲームオブジェクト拡張ライブラリメソッド
/// </summary>
public static class GameObjectExt
{
	/// <summary>
	/// 指定したゲームオブジェクトと直下の子のレイヤーを変更します。
	/// </summary>
	public static void SetLayerRecursively(this GameObject go, int layer)
	{
        Debug.Log("set layer : " + layer);
		// Only the object and its direct children change; grandchildren keep their layer despite
		// the method name.
		go.layer = layer;
		foreach (Transform t in go.transform)
		{
			t.gameObject.layer = layer;
		}
	}

	/// <summary>
	/// 指定したゲームオブジェクトのレイヤーを変更します。
	/// </summary>
	public static void SetLayerRecursively(this GameObject go,string layerName)
	{
		// An unknown name gives -1 from NameToLayer, and assigning that layer throws.
		go.SetLayerRecursively(LayerMask.NameToLayer(layerName));
	}
}
