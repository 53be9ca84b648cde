using UnityEngine;

/// <summary>
/// Shows the princess's emotion mark: one object per MstPrincess.EmotionType value, none for NONE.
/// </summary>
public class EmotionController : MonoBehaviour
{
	[SerializeField]
	private GameObject[] m_emotions = new GameObject[0];

	public MstPrincess.EmotionType EmotionType
	{
		set
		{
			for (int i = 0; i < m_emotions.Length; i++)
			{
				if (m_emotions[i] != null)
				{
					m_emotions[i].SetActive(i == (int)value);
				}
			}
		}
	}
}
