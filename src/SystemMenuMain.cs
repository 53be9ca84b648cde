/*
 * Shows the system menu. Its two button groups are paged by a CommonPageController that Awake
 * builds and OnDisable detaches. Each button handler moves to another scene or opens an external
 * page.
 */
using UnityEngine;

public class SystemMenuMain : BelradorUIMain
{
	const int PAGE_MIN = 1;
	const int PAGE_MAX = 2;

	[SerializeField]
	GameObject m_buttonGroup1;
	[SerializeField]
	GameObject m_buttonGroup2;
	[SerializeField]
	UIButton m_prevButton;
	[SerializeField]
	UIButton m_nextButton;
	[SerializeField]
	UIPanel m_containerPanel;
	[SerializeField]
	GameObject m_serialButton;
	[SerializeField]
	UIButton m_creditButton;

	CommonPageController m_pageController;

	protected override void Awake()
	{
		base.Awake();
		
		m_pageController = new CommonPageController(m_prevButton, m_nextButton, m_containerPanel);
		m_pageController.Initialize(new GameObject[] { m_buttonGroup1, m_buttonGroup2 });

		if (ServerInfo.IsReviewing) {
			// レビュー中はシリアルコードを非表示にする
			m_serialButton.SetActive(false);
		}
	}

	protected override System.Collections.IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());
		
		// The common UI is shown only after base Start has completed.
		CommonUIMain.Instance.ShowCommonUI(true, true, true);
	}

	void OnDisable()
	{
		// Releases the page controller's event handlers whenever the menu object is disabled.
		m_pageController.DetachEventHandler();
	}

	public void OnAnnoucementsButton()
	{
		CommonUIMain.GotoNextScene(CommonUIMain.SCENE_ANNOUNCEMENTS);
	}

	public void OnShopButton()
	{
		CommonUIMain.GotoNextScene("Shop");
	}

	public void OnPurchaseCrystalButton()
	{
		CommonUIMain.GotoNextScene("Crystalshop");
	}

	public void OnItemBoxButton()
	{
		CommonUIMain.GotoNextScene("Itemlist");
	}

	public void OnProfileButton()
	{
		CommonUIMain.GotoNextScene("Profile");
	}

	public void OnOptionButton()
	{
		CommonUIMain.GotoNextScene("Option");
	}

	public void OnSerialCode()
	{
		CommonUIMain.GotoNextScene("Serialcode");
	}

	public void OnOfficialPage()
	{
		// Application.OpenURL hands the address held in ServerInfo.URLs to the device, which opens
		// it outside the app.
		Application.OpenURL(ServerInfo.URLs.Top);
	}

	public void OnHelpPage()
	{
		Application.OpenURL(ServerInfo.URLs.FAQ);
	}

	public void OnLicense()
	{
		CommonUIMain.GotoNextScene("License");
	}

	public void OnClearCache()
	{
		// Nothing is cleared unless the player confirms. After the cache tables are cleared and
		// ClientInfo is reset, closing the OK dialog returns to Title.
		YesNoDialog.Open(gameObject, "キャッシュ消去", "キャッシュを消去しても良いですか?", yesHandler:  () => {
			
			DataManager.Instance.ClearCacheTables();
			ClientInfo.Reset(false, false);
			
			OkDialog.Open(gameObject, "Clear Cache", "キャッシュを消去しました。 \nタイトルに戻ります。", () => CommonUIMain.GotoNextScene("Title", true));
		});
	}

	public void OnCredit()
	{
		CommonUIMain.GotoNextScene("StaffRoll");
	}

}
