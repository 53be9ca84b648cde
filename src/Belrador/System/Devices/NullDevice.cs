/*
 * Do-nothing device with one shared Instance. Its setup calls do nothing, CheckPushToken always
 * returns false so no token is ever stored, and AppVersion reads "(nothing)".
 */
namespace Belrador.System.Devices
{
	public class NullDevice : AbstractDevice
	{
		public static readonly AbstractDevice Instance = new NullDevice();

		public NullDevice()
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
			return false;
		}

		public override void InitDeployGateSDK()
		{
		}

            public override string AppVersion
        {
            get
            {
                return "(nothing)";
            }
        }
	}
}
