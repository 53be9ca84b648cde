using UnityEngine;

/// <summary>
/// Licence screen with no behaviour of its own; everything comes from BelradorUIMain.
/// </summary>
public class LicenseMain : BelradorUIMain {

	public LicenseMain () {
	}
}
