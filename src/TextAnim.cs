/*
 * Types "Hello World" into the TextMesh on this object one character at a time, adding one
 * character every 0.1 seconds in a coroutine started in Start.
 */
using UnityEngine;
using System.Collections;

public class TextAnim : MonoBehaviour 
{
  TextMesh m_text;

	void Awake () 
  {
    m_text = this.gameObject.GetComponent<TextMesh>();
	}

	void Start () 
  {
    StartCoroutine(ShowText("Hello World"));
	}

  private IEnumerator ShowText(string text)
  {
    int textPos = 0;

    yield return null;

    // The <= lets the last pass show the whole string: for 11 characters the loop runs 12 times,
    // from empty to full.
    while (textPos <= text.Length)
    {
      yield return new WaitForSeconds(0.1f);

      m_text.text = text.Substring(0, textPos);
      
      textPos++;
    }
  }
}
