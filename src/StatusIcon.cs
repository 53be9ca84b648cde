/*
 * Spawns a balloon from the m_Balloon prefab under the target's MainData/StatusIcon child at its
 * local origin and returns its BalloonMotion component.
 */
using UnityEngine;

public class StatusIcon : MonoBehaviour {

	//生成する吹き出しのオブジェクト
	[SerializeField] private GameObject m_Balloon;

	public BalloonMotion CreateStatusIcon(GameObject obj)
	{
		//吹き出し作成
		var go = Instantiate(m_Balloon) as GameObject;
		go.transform.parent = obj.transform.FindChild("MainData/StatusIcon").transform;
		go.transform.localPosition = new Vector3(0, 0, 0);
		return go.GetComponent<BalloonMotion>();
	}
}
