/*
 * Button handlers for gacha and home-banner UI tests: each one gets banner GameObjects, parents
 * them into one of three NGUI grids, resets their scale and has the grid lay them out. The home
 * banner grid also has UICenterOnChild and UIWrapContent components. Awake logs whichever child
 * ends up centered, and the rebuild handler clears, refills and re-wraps that grid.
 */
using System.Linq;

using UnityEngine;

public class APITestOther : MonoBehaviour
{
	[SerializeField]
	UIGrid m_gachaGrid;

	[SerializeField]
	UIGrid m_bannerGrid;

	[SerializeField]
	UISprite m_rope;

	[SerializeField]
	UIGrid m_homeBannerGrid;

	void Awake()
	{
		var center = m_homeBannerGrid.GetComponent<UICenterOnChild>();
		center.onFinished = () => 
		{
			Debug.Log (center.centeredObject);
		};
	}

	public void DoGachaTest()
	{
		var gachaList = MstGacha.FindAvailables();
		Debug.Log( string.Join(",", gachaList.Select(g => g.ToString()).ToArray()) );
		var banners = Gacha.GetBanners(gachaList);

		foreach (var banner in banners)
		{
			m_gachaGrid.AddChild(banner.transform);
			// Unity keeps world scale when reparenting, so the local scale is reset to match the
			// grid.
			banner.transform.localScale = Vector3.one;
		}
		m_gachaGrid.Reposition();
	}

	public void DoGachaTicketCount()
	{
		Debug.Log ("ticket count: " + DataManager.Instance.GetTicketsCount("Item_ticket"));
	}

	public void DoHomeBannerTest()
	{
		var banners = PersistentAssetLoader.GetHomeBannerList();

		foreach (var banner in banners)
		{
			m_bannerGrid.AddChild(banner.transform);
			banner.transform.localScale = Vector3.one;
		}
		m_bannerGrid.Reposition();
	}

	public void DoHomeBannerResetTest()
	{
		var target = m_homeBannerGrid.GetChild(0);
		var center = m_homeBannerGrid.GetComponent<UICenterOnChild>();
		center.CenterOn(target);

	}

	public void DoHomeBannerRebuild()
	{
		Debug.Log ("========");
		// Clearing first keeps earlier banners from piling up on each rebuild.
		GameObjectUtil.ClearGrid(m_homeBannerGrid);
		var banners = PersistentAssetLoader.GetHomeBannerList();

		foreach (var banner in banners)
		{
			Debug.Log ("****");
			m_homeBannerGrid.AddChild(banner.transform);
			banner.transform.localScale = Vector3.one;
		}
		m_homeBannerGrid.Reposition();

		var wrap = m_homeBannerGrid.GetComponent<UIWrapContent>();
		// Wrapping runs after Reposition so it works on the final child layout.
		wrap.WrapContent();
	}
}
