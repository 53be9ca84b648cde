/*
 * Typewriter display of lines from a StoryText asset. DisplayText reveals one more character every
 * m_speed seconds, waits m_delayForNext, then runs a callback that advances m_currentSerifIndex
 * and shows the next prompt. Start plays the first line. ShowNext replays from the current index
 * and does nothing once the index reaches the line count.
 */
using UnityEngine;
using System.Collections;

public class StoryText : ScriptableObject
{
	public System.Collections.Generic.List<string> Serif;
}

public class ShortStoryTextAnimation : MonoBehaviour {

	public StoryText	m_text;
	public UILabel		m_nextLabel;

	public float		m_speed = 0.1f;
	public float		m_delayForNext = 1;

	UILabel				m_label;

	int					m_currentSerifIndex = 0;

	// Use this for initialization
	void Start () {
		NGUITools.SetActive (m_nextLabel.gameObject, false);

		m_label = GetComponent <UILabel> ();

		StartCoroutine (DisplayText (m_currentSerifIndex, () => {
			Debug.Log ("Finished!");
			++m_currentSerifIndex;
			NGUITools.SetActive (m_nextLabel.gameObject, true);
		} ));
	}

	public void ShowNext()
	{
		// もうこれ以上表示する文章無いぜ
		if (m_currentSerifIndex >= m_text.Serif.Count)
		{
			return;
		}
		Debug.Log ("ShowNext: " + m_currentSerifIndex);

		// とりあえず表示
		NGUITools.SetActive (m_nextLabel.gameObject, false);

		StartCoroutine (DisplayText (m_currentSerifIndex, () => {
			++m_currentSerifIndex;
			NGUITools.SetActive (m_nextLabel.gameObject, true);
		} ));
	}

	IEnumerator DisplayText(int serifIndex, System.Action callback)
	{
		// １フレーム待つ（このコルーチン処理前に文字を代入している奴がいるかもしれないかもしれないので）
		yield return null;

		// Starting at 1 shows the first character at once, so a 3-character line gets 1, 2, then 3
		// characters, with an m_speed wait after each.
		int textPos = 1;
		string serif = m_text.Serif[serifIndex];
		while (textPos <= serif.Length)
		{
			// 表示する文字列を更新
			m_label.text = serif.Substring (0, textPos);
			Debug.Log (m_label.text);

			++textPos;

			yield return new WaitForSeconds (m_speed);
		}

		yield return new WaitForSeconds (m_delayForNext);

		callback ();
	}
}
