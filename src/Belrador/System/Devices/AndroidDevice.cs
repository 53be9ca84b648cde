/*
 * Android device whose push token arrives through OnRegister. CheckPushToken only reports whether
 * that has happened yet.
 */
namespace Belrador.System.Devices
{
	public class AndroidDevice : AbstractDevice
	{

		public AndroidDevice()
		{
		}

		override public void InitPushNotification()
		{
		}

		/// <summary>
		/// PushTokenがきめられた値かどうかを検証する
		/// </summary>
		/// <returns><c>true</c>, if push token was checked, <c>false</c> otherwise.</returns>
		override public bool CheckPushToken()
		{
			return IsTokenReceived;
		}

		/// <summary>
		/// Stores the registration id as the token and sets the received flag, so later
		/// CheckPushToken calls return true.
		/// </summary>
		public void OnRegister(string registrationId)
		{
			PushToken = registrationId;
			IsTokenReceived = true;
		}

		public override void InitDeployGateSDK()
		{
            DeployGateAndroid.Install();
		}

        public override string AppVersion
        {
            get
            {
                return AndroidAppInfo.bundleVersion;
            }
        }
	}
}
