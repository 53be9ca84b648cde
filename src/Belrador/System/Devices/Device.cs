/*
 * Lazily picks one device object and caches it. The editor check comes before the platform checks,
 * then iPhone, then Android. On any other platform it returns null and runs the checks again on
 * the next call.
 */
namespace Belrador.System.Devices
{
	public class Device
	{
		private static AbstractDevice m_device;

		static public AbstractDevice GetCurrentDevice()
		{
			if (m_device != null)
			{
				return m_device;
			}
			else
			{
				if (UnityEngine.Application.isEditor)
				{
					m_device = new Editor ();
				}
				else if (ClientInfo.DeviceType.IsIPhone)
				{
					m_device = new IOSDevice ();
				}
				else if (ClientInfo.DeviceType.IsAndroid)
				{
					m_device = new AndroidDevice ();
				}
			}
			return m_device;
		}
	}

}
