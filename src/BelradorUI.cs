/*
 * Base for scene UI roots. Awake makes sure the UIRoot has a UIRootScale set for a 1136x640 layout
 * with the serialized scaling targets. HideNonGUIObjects deactivates the active SDUnit and Live2D
 * objects under this object, plus the active DetailObject entries, and records them.
 * RestoreHiddenObjects then reactivates exactly the recorded objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class BelradorUI : MonoBehaviour
{
	protected const int TARGET_HEIGHT = 640;
	protected const int TARGET_WIDTH = 1136;
	
	[SerializeField]
	private GameObject[] scalingTargets;

	[SerializeField]
	private GameObject[] DetailObject;

	private UIRoot m_root;
	private UIRootScale m_rootScale;
	private UITexture m_topBlind, m_bottomBlind;
	public bool dontShowBlind = false;
	private List<GameObject> m_hiddenObject = new List<GameObject>();

	protected virtual void Awake ()
	{
		/* UIルート取得 */
		m_root = GetUIRoot();
		
		/* UIRootScaleが失われていたら、作る。 */
		if (m_root.gameObject.GetComponent<UIRootScale> () == null)
		{
			// An existing UIRootScale is left untouched, so these settings apply only when this
			// script adds the component; otherwise m_rootScale stays null.
			m_rootScale = m_root.gameObject.AddComponent<UIRootScale> ();
			m_rootScale.manualHeight = TARGET_HEIGHT;
			m_rootScale.manualWidth = TARGET_WIDTH;
			m_rootScale.scalingTargets = scalingTargets;
			m_rootScale.dontShowBlind = dontShowBlind;
		}
	}

	/// <summary>
	/// Builds a black 2x2 texture stretched to 1156x320, parents it to the UI root and puts it on
	/// the named layer.
	/// </summary>
	private UITexture CreateBlind (string name)
	{
		GameObject obj = new GameObject (name);
		UITexture tex = obj.AddComponent<UITexture> ();
		Texture2D texture = new Texture2D(2,2);
		for(int x = 0; x < 2; x++ ) {
			for(int y = 0; y < 2; y++ ) {
				texture.SetPixel( x, y, Color.black );
			}
		}
		texture.Apply();
		tex.mainTexture = texture;
		tex.width = 1156;
		tex.height = 320;
		tex.gameObject.transform.parent = m_root.transform;
		tex.gameObject.transform.localScale = Vector3.one;
		int layerId = LayerMask.NameToLayer ("UesrInterface");
		tex.gameObject.layer = layerId;
		return tex;
	}
	
	/// <summary>
	/// Subclasses may supply a different root; the base version looks for UIRoot on this same
	/// object.
	/// </summary>
	protected virtual UIRoot GetUIRoot ()
	{
		return gameObject.GetComponent<UIRoot> ();
	}
	
	/// <summary>
	/// シーン上に配置されているLive2D, SDUnit表示オブジェクトを非表示にする
	/// </summary>
	public void HideNonGUIObjects ()
	{
		// The record is cleared first, so only the objects hidden by the latest call get restored.
		m_hiddenObject.Clear();

		// SDUnitを非表示化
		SDUnit[] unitArray = gameObject.GetComponentsInChildren<SDUnit>();
		foreach( SDUnit u in unitArray )
		{
			// Only active objects are recorded, so restoring never turns on something that was
			// already hidden.
			if( NGUITools.GetActive(u.gameObject) )
			{
				m_hiddenObject.Add(u.gameObject);
				NGUITools.SetActive(u.gameObject, false);
			}
		}
		// Live2Dを非表示化
		Live2DModel[] l2dArray = gameObject.GetComponentsInChildren<Live2DModel>();
		foreach( Live2DModel m in l2dArray )
		{
			if( NGUITools.GetActive(m.gameObject) )
			{
				m_hiddenObject.Add(m.gameObject);
				NGUITools.SetActive(m.gameObject, false);
			}
		}

		// オプショナルな表示物を非表示化
		if (DetailObject != null)
		{
			foreach (GameObject p in DetailObject)
			{
				if (NGUITools.GetActive(p.gameObject))
				{
					m_hiddenObject.Add(p.gameObject);
					NGUITools.SetActive(p.gameObject, false);
				}
			}
		}
	}

	public void RestoreHiddenObjects ()
	{
		foreach (GameObject g in m_hiddenObject)
		{
			NGUITools.SetActive(g, true);
		}
		m_hiddenObject.Clear();
	}
}
