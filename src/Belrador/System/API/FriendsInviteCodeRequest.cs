/*
 * Request carrying one invite code string. SetParam writes the first argument into the current
 * RequestData. A null argument passes the string cast and is stored as null, while a non-string
 * argument throws InvalidCastException.
 */
using UnityEngine;

namespace Belrador.System.API
{
	public class FriendsInviteCodeRequest
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		private RequestData data = new RequestData();
		
		public FriendsInviteCodeRequest()
		{}
		
		public RequestData Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}
		
		public override string ToString()
		{
			return string.Format ("[FriendsInviteCodeRequest: data={0}]", data);
		}

		/// <summary>
		/// Writes through the current Data object, so if Data was set to null this throws
		/// NullReferenceException.
		/// </summary>
		public override void SetParam(params object[] requestParams)
		{
			data.InviteCode = (string)requestParams[0];
		}

		/// <summary>
		/// Holds the code in invite_code and prints it in ToString for logging.
		/// </summary>
		public class RequestData
		{
			
			private string invite_code;

			public RequestData()
			{}


			public string InviteCode
			{
				get
				{
					return this.invite_code;
				}
				set
				{
					invite_code = value;
				}
			}
			
			public override string ToString()
			{
				return string.Format ("[RequestData: invite_code={0}]", invite_code);
			}
		}
	}
}
