/*
 * Wraps a gacha master record to build its banner and title image objects. Banners are loaded by
 * the gacha code and tagged with that code through their Banner component. Each banner gets a
 * frame child whose texture depends on the master's GachaType.
 */
using UnityEngine;
using Belrador.System.Exception;

public class Gacha
{
	/// <summary>
	/// Number of draws chosen: one or a chain.
	/// </summary>
	public enum GachaType
	{
		Single = 1,
		Continuity = 2,
	}

	/// <summary>
	/// Normal and Event are values of MstGacha.GachaType (FRIEND, EVENT); Alld is the price-down
	/// value of MstGachaCampaign.GachaCampaignType.
	/// </summary>
	public enum GachaCampaignType
	{
		Normal = MstGacha.GachaTypeEnum.FRIEND,
		Event = MstGacha.GachaTypeEnum.EVENT,
		Alld = 2,
	}

	MstGacha m_mstGacha;
	
	public Gacha(MstGacha mst)
	{
		this.m_mstGacha = mst;
	}
	
	public MstGacha MstGacha
	{
		get
		{
			return this.m_mstGacha;
		}
	}

	public static Gacha CreateByCode( string code )
	{
		MstGacha mst = MstGacha.FindByCode(code);
		return new Gacha( mst );
	}
	
	public static GameObject[] GetBanners(MstGacha[] mstGachas)
	{
		// The result array is index-aligned with the input masters.
		GameObject[] banners = new GameObject[mstGachas.Length];
		for (int i = 0; i < mstGachas.Length; ++i)
		{
			Gacha gacha = new Gacha(mstGachas[i]);
			banners[i] = gacha.GetBanner();
		}
		return banners;
	}

	public GameObject GetBanner()
	{
		GameObject banner = PersistentAssetLoader.GetGachaBanner(m_mstGacha.Code);

		Banner script = banner.GetComponent<Banner>();
		script.GachaCode = m_mstGacha.Code;

		AddFrame(banner, m_mstGacha);

		return banner;
	}

	public GameObject GetTextImage()
	{
		GameObject gacha_text_object = PersistentAssetLoader.GetGachaText(m_mstGacha.Code);
		
		UITexture gacha_text_texture = gacha_text_object.GetComponent<UITexture>();
		// The title texture is forced to a fixed 460 by 80 size, whatever the loaded image is.
		gacha_text_texture.width  = 460;
		gacha_text_texture.height = 80;

		return gacha_text_object;
	}
	
	private static void AddFrame(GameObject banner, MstGacha mstGacha)
	{
		Texture picture;
		// Types 1 and 2 share the first frame, 3 and 4 the second, and 5 the third; any other type
		// throws.
		switch(mstGacha.GachaType)
		{
			case 1:
			case 2:
				picture = Resources.Load("UI/Common/Banner/Gachabannerframe1") as Texture;
				break;
			case 3:
			case 4:
				picture = Resources.Load("UI/Common/Banner/Gachabannerframe2") as Texture;
				break;
			case 5:
				picture = Resources.Load("UI/Common/Banner/Gachabannerframe3") as Texture;
				break;
			default:
				throw new ApplicationError("未定義のガチャ種別：" + mstGacha.GachaType);
		}

		GameObject frame = new GameObject("gacha_frame");
		UITexture frame_texture = frame.AddComponent<UITexture>();
		frame_texture.mainTexture = picture;
		frame_texture.width  = picture.width;
		frame_texture.height = picture.height;
		
		// Local scale and position are reset after parenting, since assigning the parent keeps the
		// world transform; this lays the frame over the banner's origin at the texture's own pixel
		// size.
		frame.transform.parent = banner.transform;
		frame.transform.localScale = Vector3.one;
		frame.transform.localPosition = Vector3.zero;
	}
}
