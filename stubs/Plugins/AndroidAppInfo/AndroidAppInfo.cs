// Stand-in for the Android app-info plug-in: the version comes from the setting shipped in
// Resources/Config/AppVersion.
using UnityEngine;

public static class AndroidAppInfo
{
	public static string bundleVersion
	{
		get
		{
			return Resources.Load<TextAsset>("Config/AppVersion").text.Trim();
		}
	}
}
