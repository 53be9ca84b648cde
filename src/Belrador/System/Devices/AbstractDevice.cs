/*
 * Base for the platform device objects. Each subclass supplies push-notification setup, a
 * push-token check, an SDK setup hook and the app version, and this class keeps the token and two
 * public flags.
 */
namespace Belrador.System.Devices
{
	abstract public class AbstractDevice
	{
			/// <summary>
			/// Token受信フラグ
			/// </summary>
			private bool m_isTokenReceived = false;

			/// <summary>
			/// Token送信フラグ
			/// </summary>
			private bool m_isTokenSent = false;

		abstract public  void         InitPushNotification();

		abstract public  bool         CheckPushToken();

		abstract public  void         InitDeployGateSDK();

		abstract public  string       AppVersion{get;}

		/// <summary>
		/// Token受信フラグ
		/// </summary>
		public bool IsTokenReceived
		{
			get
			{
				return m_isTokenReceived;
			}
			set
			{
				m_isTokenReceived = value;
			}
		}

			/// <summary>
			/// Token送信フラグ
			/// </summary>
			public bool IsTokenSent
		{
			get
			{
				return m_isTokenSent;
			}
			set
			{
				m_isTokenSent = value;
			}
		}

		/// <summary>
		/// Written only by subclasses through the protected setter, as the shown subclasses do in
		/// CheckPushToken or OnRegister.
		/// </summary>
		private string m_pushToken;

		public string PushToken
		{
			get
			{
				return m_pushToken;
			}
			protected set
			{
				m_pushToken = value;
			}
		}
	}
}
