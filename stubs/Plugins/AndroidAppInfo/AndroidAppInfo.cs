// Stand-in for the Android app-info plug-in: the version comes from Resources/Config/AppVersion.
using UnityEngine;

public static class AndroidAppInfo
{
	public static string bundleVersion
	{
		get
		{
			var asset = Resources.Load<TextAsset>("Config/AppVersion");
			return asset != null ? asset.text.Trim() : "1.0.0";
		}
	}
}
