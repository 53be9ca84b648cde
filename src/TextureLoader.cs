/*
 * Holds an array of texture, label and name entries that can be edited in the Inspector.
 */
using UnityEngine;

public class TextureLoader : MonoBehaviour {

	[System.Serializable]
	public class UICharacterInfo
	{
		public UITexture Texture;
		public UILabel Label;
		public string Name;
	}

	public UICharacterInfo[]	m_chars;
}
