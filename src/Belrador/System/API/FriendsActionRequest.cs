/*
 * Request carrying one user id for a friend action. SetParam writes the first argument, which must
 * be a boxed int, into the current RequestData. ToString nests the RequestData's own ToString, so
 * logs show the id.
 */
using UnityEngine;

namespace Belrador.System.API
{
	public class FriendsActionRequest
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		private RequestData data = new RequestData();
		
		public FriendsActionRequest()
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
			return string.Format ("[FriendsActionRequest: data={0}]", data);
		}

		/// <summary>
		/// Writes into whatever object Data holds, so if Data was first set to null this throws
		/// NullReferenceException.
		/// </summary>
		public override void SetParam(params object[] requestParams)
		{
			data.UserId = (int)requestParams[0];
		}
		
		
		public class RequestData
		{
			
			private int user_id;
			
			public RequestData()
			{}
			
			
			public int UserId
			{
				get
				{
					return this.user_id;
				}
				set
				{
					user_id = value;
				}
			}
			
			public override string ToString()
			{
				return string.Format ("[RequestData: user_id={0}]", user_id);
			}
		}
	}
}
