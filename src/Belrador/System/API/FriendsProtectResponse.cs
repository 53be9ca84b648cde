/*
 * Response listing pairs of friend user id and protect flag, exposed through Data. The array
 * starts null and is set only through the setter.
 */
using System.Linq;

namespace Belrador.System.API
{
	public class FriendsProtectResponse
		: Belrador.System.API.Internal.APIResponse
	{
		private ResponseData[] data;
		
		public FriendsProtectResponse()
		{}
		
		
		public ResponseData[] Data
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
			return string.Format ("[FriendsProtectResponse: data={0}]", data.ToStrings().Join(","));
		}

		/// <summary>
		/// One returned pair; its field names mirror those in the request's ProtectTarget.
		/// </summary>
		public class ResponseData
		{
			private int friend_user_id;
			private bool protect;
			
			public ResponseData()
			{	
			}
							
			public int FriendUserId
			{
				get
				{
					return this.friend_user_id;
				}
				set
				{
					friend_user_id = value;
				}
			}
			
			public bool Protect
			{
				get
				{
					return this.protect;
				}
				set
				{
					protect = value;
				}
			}
			
			public override string ToString()
			{
				return string.Format ("[ResponseData: friend_user_id={0}, protect={1}]", friend_user_id, protect);
			}
		}		
	}
}
