/*
 * A banner that acts on click according to BannerType. A Gacha banner opens the Gacha scene with
 * the gacha found by Code, a Quest banner opens the Event quest scene, and a Web banner opens Url
 * in the system browser. Presses are forwarded to OnPressFunc when one is set.
 */
using System;
using UnityEngine;
using Belrador;

[RequireComponent(typeof(UIDragScrollView))]
public class SmallBanner : MonoBehaviour
{
	public enum BannerTypeEnum
	{
		Gacha = 1,
		Quest = 2,
		Web = 3,
	}
	
	public BannerTypeEnum BannerType;
	public string Code;
	public string Url;
	/// <summary>
	/// Pressハンドラ
	/// </summary>
	/// <param name='isDown'>
	/// 押されているかどうか
	/// </param>
	public Action<bool> OnPressFunc;

	/// <summary>
	/// クリックハンドラ
	/// </summary>
	public void OnClick()
	{
		switch (BannerType)
		{
		case BannerTypeEnum.Gacha:
		{
			var gacha = Gacha.CreateByCode(Code);
			CommonUIMain.GotoNextScene("Gacha", false, gacha, null);
			break;
		}
		case BannerTypeEnum.Quest:
			CommonUIMain.Instance.OpenScene_QuestWithParam("Event");
			break;
		case BannerTypeEnum.Web:
			Application.OpenURL(Url);
			break;
		default:
			// Any value other than the three members throws.
			throw new Belrador.System.Exception.ApplicationError("未定義のバナー区分");
		}
	}

	/// <summary>
	/// Pressコールバック
	/// </summary>
	/// <param name="isDown"></param>
	private void OnPress(bool isDown)
	{
		if (OnPressFunc != null)
		{
			OnPressFunc(isDown);
		}
	}
}
