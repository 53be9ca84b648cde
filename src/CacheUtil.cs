/// <summary>
/// Clears caches that may outlive the scene that made them.
/// </summary>
public static class CacheUtil
{
	public static void Init()
	{
		PersistentAssetLoader.DeleteOnDemandUnzipCache();
	}
}
