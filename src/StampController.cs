/*
 * Controls one stamp card. Covered toggles a cover sprite, and ClearStamp hides the stamp sprite
 * while PutStamp shows it tilted. The animated version plays every tween on the stamp and reports
 * back when the first one ends.
 */
using System;
using UnityEngine;

public class StampController : MonoBehaviour
{
	[SerializeField]
	UITexture m_itemTexture;
	[SerializeField]
	UISprite m_stamp;
	[SerializeField]
	UISprite m_cover;

	UITweener[] m_tweeners;
	System.Random m_random = new System.Random();
	
	public UITexture ItemTexture {
		get { return m_itemTexture; }
	}
	
	void Start()
	{
	}

	public void ClearStamp()
	{
		// スタンプアニメ
		if (NGUITools.GetActive (m_stamp.gameObject)) {
			NGUITools.SetActive (m_stamp.gameObject, false);
		}
	}

	/// <summary>
	/// Reads and sets the cover object's own active flag.
	/// </summary>
	public bool Covered {
		get { return m_cover.gameObject.activeSelf; }
		set {m_cover.gameObject.SetActive(value); }
	}

	public void PutStamp()
	{
		// スタンプアニメ
		if (!NGUITools.GetActive (m_stamp.gameObject)) {
			NGUITools.SetActive (m_stamp.gameObject, true);
		}
		// スタンプを傾ける
		int rotate = m_random.Next(-15, 15);
		// 回転させる
		m_stamp.gameObject.transform.Rotate(new Vector3(0,0,rotate));
	}
	
	public void PutStampWithAnimation(EventDelegate.Callback callback)
	{
		// スタンプアニメ
		if (!NGUITools.GetActive (m_stamp.gameObject)) {
			NGUITools.SetActive (m_stamp.gameObject, true);
		}
		// スタンプを傾ける
		int rotate = m_random.Next(-15, 15);
		// 回転させる
		m_stamp.gameObject.transform.Rotate(new Vector3(0,0,rotate));


		// The stamp needs at least one UITweener; only the first tweener's finish fires callback,
		// so its duration decides when the caller moves on.
		m_tweeners = m_stamp.GetComponents<UITweener>();
		
		// 終了ハンドラを登録
		m_tweeners[0].SetOnFinished(callback);
		
		foreach (UITweener t in m_tweeners) {
			t.PlayForward();
		}
		
	}
}
