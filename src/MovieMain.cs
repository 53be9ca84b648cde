/*
 * Holds the callback run when a movie ends or is skipped, and destroys a set of related objects
 * when this object is destroyed; SerifData is one serialized line with speaker, text, motion,
 * emotion and an optional voice.
 */
using System;
using UnityEngine;
using Belrador.System.API;

public class MovieMain : MonoBehaviour
{
	[SerializeField]
	GameObject[] m_relatedObjects;
	[SerializeField]
	UIButton m_skipButton;

	void Awake()
	{
	}

	public Action OnMovieFinished
	{
		get; set;
	}

	void OnDestroy()
	{
		if (m_relatedObjects == null)
		{
			return;
		}
		foreach (GameObject relatedObject in m_relatedObjects)
		{
			Destroy(relatedObject);
		}
	}

	public void OnSkip()
	{
		if (OnMovieFinished != null)
		{
			OnMovieFinished();
		}
	}
}

[Serializable]
public class SerifData
{
	public string Name;
	public MstPrincess.Motions Motion;
	public MstPrincess.EmotionType Emotion;
	public string Word;
    public string Voice;
};
