using UnityEngine;


// Correspondence of incompatible characters of Japanese font version (Chinese character font does not include hiragana and katakana)
public class FontKind
{
	private string m_FontData = null;
	public FontKind()
	{
	}

	// Start loading database data
	public void StartFontKindDataLoad()
	{
		// Must run before FontKindCheck, which reads m_FontData and fails while it is still null.
		TextAsset csvFile = Resources.Load("Fonts/FontData") as TextAsset;
		m_FontData = csvFile.text;
	}

	//Read in and check the data
	private string CheckInfo(char moji)
	{
		for (int i=0; i<m_FontData.Length;++i)
		{
			if (moji.Equals(m_FontData[i]))
			{
				return moji.ToString();
			}
		}
		return null;
	}

	// Check the received word and reflect the data in the message window
	public string FontKindCheck(string str)
	{
		if (null == str)
		{
			return null;
		}

		string checkHit = null;
		for (int i = 0; i < str.Length; ++i)
		{
			// Characters missing from the font data append nothing and are dropped; an empty input
			// string returns null.
			checkHit += CheckInfo(str[i]);
		}

		return checkHit;
	}

}
