// Stand-in for Soomla Store (in-app purchase): initializes, but nothing is ever bought here.
namespace Soomla.Store
{
	public interface IStoreAssets
	{
	}

	public static class SoomlaStore
	{
		public static void Initialize(IStoreAssets storeAssets)
		{
		}

		public static void StartIabServiceInBg()
		{
		}

		public static void StopIabServiceInBg()
		{
		}
	}
}
