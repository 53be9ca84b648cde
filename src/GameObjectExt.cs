using UnityEngine;

/// <summary>
/// ゲームオブジェクト拡張ライブラリメソッド
/// </summary>
public static class GameObjectExt
{
	/// <summary>
	/// 指定したゲームオブジェクトとその子孫すべてのレイヤーを変更します。
	/// </summary>
	public static void SetLayerRecursively(this GameObject go, int layer)
	{
        Debug.Log("set layer : " + layer);
		// The object and all of its descendants change layer.
		go.layer = layer;
		foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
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
