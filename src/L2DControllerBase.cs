using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Holds a Live2D model built under this object. The model is built on Start unless a load was
/// already asked for, so settings made right after AddComponent still apply.
/// </summary>
public abstract class L2DControllerBase : MonoBehaviour
{
	private bool m_loadRequested;

	public Live2DModel Live2DModel { get; private set; }

	public bool IsInitialized
	{
		get { return Live2DModel != null && Live2DModel.IsInitialized; }
	}

	protected virtual void Start()
	{
		if (!m_loadRequested)
		{
			LoadL2DModel(null);
		}
	}

	/// <summary>
	/// onLoaded runs once the model is initialized.
	/// </summary>
	public void LoadL2DModel(Action onLoaded)
	{
		m_loadRequested = true;
		StartCoroutine(Load(onLoaded));
	}

	public void UnloadL2DModel()
	{
		if (Live2DModel != null)
		{
			Destroy(Live2DModel.gameObject);
			Live2DModel = null;
		}
	}

	private IEnumerator Load(Action onLoaded)
	{
		if (Live2DModel == null)
		{
			yield return StartCoroutine(BeforeLoad());
			GameObject model = GetLive2DModel();
			if (model == null)
			{
				yield break;
			}
			model.transform.parent = transform;
			model.transform.localPosition = Vector3.zero;
			model.transform.localScale = Vector3.one;
			Live2DModel = model.GetComponent<Live2DModel>();
		}
		while (!IsInitialized)
		{
			yield return null;
		}
		if (onLoaded != null)
		{
			onLoaded();
		}
	}

	protected virtual IEnumerator BeforeLoad()
	{
		yield break;
	}

	/// <summary>
	/// Instantiates the model to control.
	/// </summary>
	protected abstract GameObject GetLive2DModel();
}
