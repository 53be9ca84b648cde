/*
 * A loading display with an indicator spinning at one turn per second, plus a fill bar, a title
 * and a description that can be shown or hidden. The bar object is activated on the first Progress
 * assignment, so it can stay hidden until progress is known.
 */
using UnityEngine;

/// <summary>
/// プログレスバー
/// </summary>
public class ProgressBar : MonoBehaviour
{
	[SerializeField]
	private UITexture m_rollingIndicator = null;
	[SerializeField]
	private UISprite m_bar = null;
	[SerializeField]
	private UILabel m_title = null;
	[SerializeField]
	private UILabel m_description = null;

	private float m_progress = 0.0f;

	#region プロパティ
	/// <summary>
	/// タイトルを取得/設定
	/// </summary>
	/// <value>タイトル</value>
	public string Title
	{
		get { return m_title.text; }
		set { m_title.text = value; }
	}

	/// <summary>
	/// 進捗状況を取得/設定
	/// </summary>
	/// <value>進捗状況</value>
	public float Progress
	{
		get { return m_progress; }
		set
		{
			if (!m_bar.gameObject.activeSelf)
			{
				m_bar.gameObject.SetActive(true);
			}
			// The value goes straight to fillAmount; for example, 0.25 fills a quarter of the bar.
			m_bar.fillAmount = m_progress = value;
		}
	}
	#endregion

	private void Awake()
	{
	}

	private void Update()
	{
		m_rollingIndicator.transform.Rotate(0.0f, 0.0f, Time.deltaTime * 360.0f);
	}

	/// <summary>
	/// プログレスバーをリセットします
	/// </summary>
	public void Reset()
	{
		Title = "準備中...";
		// Going through the setter also makes the bar visible, with nothing filled.
		Progress = 0.0f;
	}

	public void ShowDescription()
	{
		m_description.gameObject.SetActive(true);
	}
	
	public void HideDescription()
	{
		m_description.gameObject.SetActive(false);
	}
}
