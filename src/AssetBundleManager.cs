using System.Collections.Generic;
using System.IO;
using Belrador.System.Exception;
using UnityEngine;

/// <summary>
/// Keeps each loaded AssetBundle by path, since a bundle can be loaded only once at a time.
/// A file that is not there throws AssetBundleFileNotFoundError, which the asset getters catch.
/// </summary>
public static class AssetBundleManager
{
	private static readonly Dictionary<string, AssetBundle> m_bundles = new Dictionary<string, AssetBundle>();

	public static AssetBundle CreateFromFile(string path)
	{
		AssetBundle bundle;
		if (!m_bundles.TryGetValue(path, out bundle) || bundle == null)
		{
			if (!File.Exists(path))
			{
				throw new AssetBundleFileNotFoundError(path);
			}
			bundle = AssetBundle.CreateFromFile(path);
			if (bundle != null)
			{
				m_bundles[path] = bundle;
			}
		}
		return bundle;
	}

	public static void UnloadAll()
	{
		foreach (var bundle in m_bundles.Values)
		{
			if (bundle != null)
			{
				bundle.Unload(false);
			}
		}
		m_bundles.Clear();
	}
}
