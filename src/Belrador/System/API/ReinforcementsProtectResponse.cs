/*
 * Holds the reply to a protect request as an array of support user id and protect flag pairs, the
 * same shape as the request's ProtectTarget entries.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	public class ReinforcementsProtectResponse : APIResponse
	{
		public ReinforcementsProtectResponse()
		{
		}
		
		private ResponseData[] data;

		public ResponseData[] Data
		{
			get
			{
				return data;
			}
			set
			{
				data = value;
			}
		}
		
		public override string ToString()
		{
			return string.Format("[FriendsProtectResponse: data={0}]", data.ToStrings().Join(","));
		}
		
		public class ResponseData
		{			
			/// <summary>
			/// Read together with Protect; each element describes one support user.
			/// </summary>
			private int support_user_id;

			public int SupportUserId
			{
				get
				{
					return this.support_user_id;
				}
				set
				{
					support_user_id = value;
				}
			}
			
			private bool protect;


			public bool Protect
			{
				get
				{
					return protect;
				}
				set
				{
					protect = value;
				}
			}
			
			public override string ToString()
			{
				return string.Format("[ResponseData: support_user_id={0}, protect={1}]", support_user_id, protect);
			}
		}
	}
}
