/*
 * Request carrying one search key string, stored as knights_id. SetParam writes the first argument
 * into the current RequestData. Null passes the string cast and is stored, while a non-string
 * throws InvalidCastException.
 */
using UnityEngine;

namespace Belrador.System.API
{
	public class FriendsSearchRequest
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		private RequestData data = new RequestData();
		
		public FriendsSearchRequest()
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
			return string.Format ("[FriendsSearchRequest: data={0}]", data);
		}

		public override void SetParam(params object[] requestParams)
		{
			data.KnightsId = (string)requestParams[0];
		}

		/// <summary>
		/// Holds only knights_id, and ToString prints it for logging.
		/// </summary>
		public class RequestData
		{
			
			private string knights_id;
			
			public RequestData()
			{}
			
			public string KnightsId
			{
				get
				{
					return this.knights_id;
				}
				set
				{
					knights_id = value;
				}
			}
			
			public override string ToString()
			{
				return string.Format ("[RequestData: knights_id={0}]", knights_id);
			}
		}
	}
}
