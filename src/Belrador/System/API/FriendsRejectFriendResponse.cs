/*
 * Response describing one friend record after a rejection. The record holds its id, the user id,
 * the friend user id, a fresh flag and two timestamps kept as strings. data starts null, and
 * ToString prints an empty value until Data is set.
 */
namespace Belrador.System.API
{
	public class FriendsRejectFriendResponse
		: Belrador.System.API.Internal.APIResponse
	{
		private ResponseData data;
		
		public FriendsRejectFriendResponse()
		{}
					
		public ResponseData Data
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
		
		/// <summary>
		/// The log label reads FriendRejectFriendResponse, without the s, so search logs by that
		/// text.
		/// </summary>
		public override string ToString()
		{
			return string.Format ("[FriendRejectFriendResponse: data={0}]", data);
		}

				
		/// <summary>
		/// Plain holder; its timestamps are raw strings and are not parsed here.
		/// </summary>
		public class ResponseData
		{
			private int id;
			private int user_id;
			private int friend_user_id;
			private bool fresh;
			private string created_at;
			private string updated_at;
			private bool protect;
			
			public ResponseData()
			{
				
			}
			
			public int Id
			{
				get
				{
					return id;
				}
				set
				{
					id = value;
				}
			}
			
			public int UserId
			{
				get
				{
					return user_id;
				}
				set
				{
					user_id = value;
				}
			}
			
			public int FriendUserId
			{
				get
				{
					return friend_user_id;
				}
				set
				{
					friend_user_id = value;
				}
			}
			
			public bool Fresh
			{
				get
				{
					return fresh;
				}
				set
				{
					fresh = value;
				}
			}
			
			public string CreatedAt
			{
				get
				{
					return created_at;
				}
				set
				{
					created_at = value;
				}
			}
			
			public string UpdatedAt
			{
					get
				{
					return updated_at;
				}
				set
				{
					updated_at = value;
				}
			}
			
			/// <summary>
			/// Prints id, user_id, friend_user_id, fresh and both timestamps in that order.
			/// </summary>
			public override string ToString()
			{
				return string.Format("[ResponseData: id={0}, user_id={1}, friend_user_id={2}, fresh={3}, created_at={4}, updated_at={5}]", 
					id,
					user_id,
					friend_user_id,
					fresh,
					created_at,
					updated_at);
			}
		}
	}
}
