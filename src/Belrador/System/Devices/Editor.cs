/*
 * Device used in the Unity editor. CheckPushToken clears the token and always returns true, so
 * token checks pass without a real token, while reading AppVersion throws
 * InvalidOperationException.
 */
using System;
using Belrador.Native.Notification;

namespace Belrador.System.Devices
{
	public class Editor : AbstractDevice
	{
		public Editor()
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
			PushToken = null;
			return true;
		}


		public override void InitDeployGateSDK()
		{
		}

            public override string AppVersion
        {
            get
            {
                throw new InvalidOperationException();
            }
        }
	}
}
