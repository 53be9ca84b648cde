/*
 * Steps a character scene line by line through the serialized SerifData entries. Each line pauses
 * the base Motion, shows its text in the serif frame, sets the Live2D model's motion and emotion,
 * and plays the voice if one is set. The frame's completion callback then either releases the
 * pause or ends the scene, and ending calls the parent MovieMain's OnMovieFinished.
 */
using UnityEngine;

public class MovieController : Motion {

	MovieMain	m_movieMain;
	[SerializeField]
	SerifFrame	m_serifFrame;
	[SerializeField]
	Live2DModel	m_princess;
	EmotionController m_emotion;
	[SerializeField]
	SerifData[] m_serifData;
	int			m_serifIndex;

	protected override void Awake()
	{
		base.Awake();
		m_movieMain = gameObject.GetComponentInParent<MovieMain>();
		if (m_princess != null)
		{
			m_emotion = m_princess.gameObject.GetComponent<EmotionController>();
		}
		// The serif frame's skip goes straight to the end of the scene.
		m_serifFrame.SetSkipFunc(EndTextMotion);
		m_serifIndex = 0;
	}

	void OnNext()
	{
		PauseRelese();
	}

	public void StartTextMotion()
	{
		m_serifIndex = 0;
		TextMotion(m_serifIndex);
	}

	public void NextTextMotion()
	{
		m_serifIndex++;
		TextMotion(m_serifIndex);
	}

	public void EndTextMotion()
	{
		if (m_movieMain.OnMovieFinished != null)
		{
			m_movieMain.OnMovieFinished();
		}
	}

	void TextMotion(int index)
	{
		Pause();

		if (m_serifData.Length <= index)
		{
			EndTextMotion();
			return;
		}

		SerifData data = m_serifData[index];

		// With three lines, index 2 gives 3 <= 3, so that line's completion ends the scene instead
		// of resuming.
		bool isLast = (m_serifData.Length <= index + 1);

		m_serifFrame.PutSerif(data.Name, data.Word,
			() =>
			{
				if (!isLast) OnNext();
				else EndTextMotion();
			});
		
		if (m_princess != null)
		{
			if (m_princess.CurrentMotionIndex != (int)data.Motion)
			{
				m_princess.PlayMotion((int)data.Motion, false);
			}
			m_emotion.EmotionType = data.Emotion;
		}
        if (!string.IsNullOrEmpty(data.Voice))
        {
            SoundManager.Instance.PlayVoice(data.Voice);
        }
		
	}

}
