/*
 * Adds a UnitMain component to its own GameObject during Awake.
 */
using UnityEngine;

/** UnitMainコンポーネントを追加する */
public class AttachUnitMain : MonoBehaviour	{
	/** 生成時 */
	void Awake()	{
		this.gameObject.AddComponent<UnitMain> ();
	}
}
