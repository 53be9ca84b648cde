/*
 * Spawns a named effect prefab as a hidden child of this object in Awake, copying the prefab's
 * local position, rotation and scale, then shows or hides it each frame according to the
 * serialized m_EffectActive toggle.
 */
using UnityEngine;

public class AttachEffect : MonoBehaviour {

	[SerializeField] private string m_PrefabName = null;

	[SerializeField] private bool m_EffectActive = false;

	private GameObject m_Instance = null;

	/// <summary>
	/// Remembers that the instance is already shown, so activation happens once per switch-on,
	/// while deactivation repeats every frame the toggle is off.
	/// </summary>
	private bool m_BuffActive = false;

	/** エフェクトオブジェクト */
	public GameObject GetInstanceObject
	{
		get{ return m_Instance; }
	}

	private Color m_SpriteRendererColor;

	void  Awake (){
		GameObject prefab = PersistentAssetLoader.GetEffect(m_PrefabName);
		m_Instance = Instantiate(prefab) as GameObject;
		m_Instance.transform.parent = gameObject.transform;
		m_Instance.transform.localPosition = prefab.transform.localPosition;
		m_Instance.transform.localRotation = prefab.transform.localRotation;
		m_Instance.transform.localScale = prefab.transform.localScale;
		m_Instance.SetActive (false);
	}

	void  Update (){

		// エフェクト表示
		if(m_EffectActive && !m_BuffActive)
		{
			m_Instance.SetActive (true);
			m_BuffActive = true;

		// エフェクト非表示
		}else if(!m_EffectActive)
		{
			m_Instance.SetActive (false);
			m_BuffActive = false;
		}
	}
}
