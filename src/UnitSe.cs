/*
 * Collects the hit and critical sound names from SoundSeAttach children named Se_hit and Se_crit,
 * inactive ones included, and plays one by type. A sound that is not found stays null and plays
 * nothing.
 */
using UnityEngine;

public class UnitSe {
	public enum SE_TYPE {
		HIT,
		CRITICAL,
		MAX,
	};
	private string[] m_SE = new string[(int)SE_TYPE.MAX];

	//------------------------
	// コンストラクタ
	//------------------------
	public UnitSe (GameObject obj) {
		SoundSeAttach[] obSe = obj.GetComponentsInChildren<SoundSeAttach>(true);
		for ( int i = 0; i< m_SE.Length; i++ ) {
			m_SE [i] = null;
		}
		// If several children share a name, the last one found wins.
		foreach (SoundSeAttach se in obSe) {
			if (se.name.Equals("Se_crit")) {
				m_SE[(int)SE_TYPE.CRITICAL] = se.GetSeName;
			}
			if (se.name.Equals("Se_hit")) {
				m_SE[(int)SE_TYPE.HIT] = se.GetSeName;
			}
		}
	}
	
	//------------------------
	// SE
	//------------------------
	public void SePlay (SE_TYPE type) {
		if (m_SE [(int)type] == null) {return;}
		SoundManager.Instance.PlaySE (m_SE [(int)type], false);
	}
}
