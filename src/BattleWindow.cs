/*
 * Runs the battle speech window. SetWindowData queues a line with a priority looked up from its
 * speech type and, if nothing is shown, displays it at once with its face icon, text and voice.
 * DispUpdate, fed the elapsed time, counts the shown line down, removes it and shows the next one.
 * SetFaceIcon must run first, since both methods use its icons. Smaller priority numbers come
 * sooner, and the shown entry's priority is set to 0 so that sorting keeps it first.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleWindow : MonoBehaviour {


	private class DispList
	{
		public int Priority;
		public int IconNo;
		public string Word;
		public string Voice;
		public DispList (int p, int n, string w, string v) {
			Priority = p;
			IconNo = n;
			Word = w;
			Voice = v;
		}
		public override string ToString ()
		{
			return string.Format ("[DispList: Priority={0}, IconNo={1}, Word={2}, Voice={3}]", Priority, IconNo, Word, Voice);
		}
	}
	
	/// <summary>
	/// Lines of priority 6 are accepted while at most five entries are queued, so the queue can
	/// reach six; other priorities are not capped.
	/// </summary>
	private const int STOCK_MAX = 5;
	private const float DISP_TIME = 2.0f;
	private const float DISP_SHORT_TIME = 0.5f;
	/// <summary>
	/// The IconNo that means the princess; any other IconNo indexes m_CharacterUnitIcon.
	/// </summary>
	private const int PRINCESS_NO = 4;
		                        
	private List<DispList> m_DispList = new List<DispList> ();
	[SerializeField] private GameObject m_Face;
	[SerializeField] private UILabel m_WordLabel;
	[SerializeField] private GameObject m_PRI000Icon;
	[SerializeField] private GameObject m_PRI001Icon;
	[SerializeField] private GameObject m_PRI002Icon;
	[SerializeField] private GameObject m_Frame;
	GameObject [] m_CharacterUnitIcon;
	GameObject m_PrincessIcon;
	private float m_DispTime;
	/// <summary>
	/// Indexed by (int)data.Type. Among waiting entries, 1 is the most urgent priority and 6 the
	/// least.
	/// </summary>
	private static int [] priority = new int[] {
		0,//なし
		6,//スキル
		5,//攻撃
		4,//挑発
		6,//切断
		6,//追尾
		6,//開始の挨拶
		6,//会心
		6,//あなたに会えて嬉しかったです
		6,//選ばれし力
		6,//レベルアップ
		1,//選択
		6,//プリンセスに回復
		6,//自分回復
		6,//ユニットに回復
		6,//プリンセス防御
		6,//自分防御
		3,//レベルアップED
		6,//おめでとう
		6,//チカラがたりない
		6,//村（街拠点）
		2,//確保
		6,//拠点確保
		6//助けて
	};
	//===========================
	// 初期化
	//===========================
	private void Start () {
		m_DispTime = 0.0f;
	}
	
	//===========================
	// フェイスアイコンの保持
	//===========================
	public void SetFaceIcon (UnitMain [] unit, int no) {
		// Slot i matches unit[i], so that index is the unit's IconNo; a null unit leaves a null
		// slot.
		m_CharacterUnitIcon = new GameObject[unit.Length];
		for (int i = 0; i < unit.Length; i++ ) {
			if (null == unit[i]) { continue;}
			m_CharacterUnitIcon[i] = new GameObject();
			m_CharacterUnitIcon[i].AddComponent("UITexture");
			m_CharacterUnitIcon[i].GetComponent<UITexture>().mainTexture = unit[i].Unit.MstUnit.FaceIcon;
			m_CharacterUnitIcon[i].transform.parent = m_Face.transform;
			m_CharacterUnitIcon[i].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			 m_CharacterUnitIcon[i].transform.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
			m_CharacterUnitIcon[i].transform.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			m_CharacterUnitIcon[i].SetActive(false);
		}

		if (no == 0) {
			m_PrincessIcon = m_PRI000Icon;
		}
		else if (no == 1) {
			m_PrincessIcon = m_PRI001Icon;
		}
		else if (no == 2) {
			m_PrincessIcon = m_PRI002Icon;
		}
	}
	
	//===========================
	// 表示データのセット
	//===========================
	public void SetWindowData (int no, BattleSpeech.WordData data) {
		if (data == null) { return; }
		if (data.Word == null) { return; }
		if (priority [(int)data.Type] == 6) {
			if (STOCK_MAX < m_DispList.Count) {return;}
		}
		// A line is refused if the same icon already has the same word queued, or if a priority-1
		// line is waiting and the new one is above 1. For example, with a selection line (1)
		// waiting, an attack line (5) is refused.
		for (int i = 0; i < m_DispList.Count; i++ ) {
			// 同じなら登録しない
			if (no == m_DispList [i].IconNo) {
				if (m_DispList [i].Word.Equals (data.Word)) {
					return;
				}
			}
			if (m_DispList [i].Priority == 1) {
				if (1 < priority [(int)data.Type])
				{
					return;
				}
			}
		}
		
		// 追加
		DispList buff = new DispList (priority [(int)data.Type], no, data.Word, data.Voice);
		m_DispList.Add (buff);
		if (m_DispList.Count == 1) {
			if (m_DispList [0].IconNo == PRINCESS_NO) {
				m_PrincessIcon.SetActive(true);
			}
			else {
				m_CharacterUnitIcon [m_DispList [0].IconNo].SetActive(true);
			}
			m_WordLabel.text = m_DispList [0].Word;
			m_DispTime = DISP_TIME;
			if (string.Empty != m_DispList [0].Voice) {
				SoundManager.Instance.PlayVoice (m_DispList [0].Voice);
			}

			m_Frame.SetActive (true);
			m_DispList [0].Priority = 0;
		}
		else {
			// ソート
			m_DispList.Sort (delegate (DispList a, DispList b) {
				return a.Priority - b.Priority;
			} );
			
			// A waiting entry below 6 cuts the current line's remaining time to at most 0.5 s: 1.8
			// s left becomes 0.5 s, while 0.3 s left stays as it is.
			if (2 <= m_DispList.Count && m_DispList [1].Priority < 6) {
				if (m_DispTime > DISP_SHORT_TIME) {
					m_DispTime = DISP_SHORT_TIME;
				}
			}
		}
	}
	
	//===========================
	// プリンセスの表示データをセット
	//===========================
	public void SetPrincessWindowData (BattleSpeech.WordData data) {
		SetWindowData (PRINCESS_NO, data);
	}

	//===========================
	// 表示管理
	//===========================
	public void DispUpdate (float time) {
		if (0.0f < m_DispTime){
			m_DispTime -= time;
			if (m_DispTime < 0.0f) {
				if (m_DispList [0].IconNo == PRINCESS_NO) {
					m_PrincessIcon.SetActive(false);
				}
				else {
					m_CharacterUnitIcon [m_DispList [0].IconNo].SetActive (false);
				}
				m_WordLabel.text = null;
				m_Frame.SetActive (false);
				// 削除
				m_DispList.Remove (m_DispList [0]);
				// よこからよっと
				if (0 < m_DispList.Count) {
					// If a priority-1 entry is waiting, every entry above 1 is dropped, so waiting
					// priorities 1, 5, 6 become just 1. The break stops enumerating the changed
					// list.
					foreach (DispList list in m_DispList) {
						if (1 == list.Priority) {
							m_DispList.RemoveAll (delegate(DispList s) {
								return(s.Priority > 1);
							} );
							print ("-------------");
							break;
						}
					}
				
					// More than three waiting entries shorten each display to DISP_SHORT_TIME.
					if (3 < m_DispList.Count) {
						m_DispTime = DISP_SHORT_TIME;
					}
					else {
						m_DispTime = DISP_TIME;
					}
			
					if (m_DispList [0].IconNo == PRINCESS_NO) {
						m_PrincessIcon.SetActive(true);
					}
					else {
						m_CharacterUnitIcon [m_DispList [0].IconNo].SetActive(true);
					}
					m_WordLabel.text = m_DispList [0].Word;
					if (string.Empty != m_DispList [0].Voice) {
						SoundManager.Instance.PlayVoice (m_DispList [0].Voice);
					}
					m_DispList [0].Priority = 0;
					
					m_Frame.SetActive (true);
				}
				else {
					// Zero stops the countdown until SetWindowData shows a new entry.
					m_DispTime = 0.0f;
				}
			}
		}
	}
}
