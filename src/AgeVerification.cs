/*
 * Shows a popup with three age ranges. Each button hides the popup with animation and, once it is
 * hidden, passes the chosen MstShop.AgeRange to OnAgeSelect, which the caller assigns on the
 * instance that Open returns.
 */
using UnityEngine;
using System;

public class AgeVerification : BelradorUIPopup {

	public static AgeVerification Open (GameObject go)
	{
		GameObject prefab = (GameObject)Resources.Load ("UI/Common/CrystalShop/AgeVerification");
		GameObject shop = Instantiate (prefab) as GameObject;
		AgeVerification popup = shop.GetComponent<AgeVerification>();
		popup.Show(null);
		return popup;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	public Action<MstShop.AgeRange> OnAgeSelect { get; set; }

	public void OnUnder16()
	{
		// The selection is reported only after Hide finishes, so the popup is already gone when
		// OnAgeSelect runs.
		Close ( delegate {
			OnAgeSelect (MstShop.AgeRange.Under16);
		});
	}

	public void OnFrom16to19()
	{
		Close ( delegate {
			OnAgeSelect (MstShop.AgeRange.From16To19);
		});
	}

	public void OnOver19()
	{
		Close ( delegate {
			OnAgeSelect (MstShop.AgeRange.Over19);
		});
	}

	private void Close (Action callback)
	{
		Hide (callback, true);
	}
}
