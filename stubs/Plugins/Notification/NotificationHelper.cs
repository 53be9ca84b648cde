// Stand-in for the game's iOS push bridge: no device token arrives here.
namespace Belrador.Native.Notification
{
	public static class NotificationHelper
	{
		public static byte[] pushToken
		{
			get { return null; }
		}
	}
}
