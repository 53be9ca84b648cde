/*
 * iOS device that polls NotificationHelper.pushToken. CheckPushToken returns false until the token
 * bytes exist, then stores them as lowercase hex in PushToken and returns true. Reading AppVersion
 * throws InvalidOperationException.
 */
using UnityEngine;
using Belrador.Native.Notification;

namespace Belrador.System.Devices
{
	public class IOSDevice : AbstractDevice
	{

		public IOSDevice()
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
			byte[] token = NotificationHelper.pushToken;
			if (token != null)
			{
				// The same hex text is logged and stored; for example, bytes 0x0A 0xFF become
				// "0aff".
				Debug.Log("*** token : " + token.ToHexString());
				PushToken = token.ToHexString();
				return true;
			}
			return false;
		}

		public override void InitDeployGateSDK()
		{
		}

            public override string AppVersion
        {
            get
            {
                throw new global::System.InvalidOperationException();
            }
        }
	}
}
