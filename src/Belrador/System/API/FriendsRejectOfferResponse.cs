/*
 * Response describing one friend offer record after a rejection. The record holds its id, the
 * receiving user, the offerer, a fresh flag and two string timestamps. data starts null until Data
 * is set, and ToString prints an empty value until then.
 */
namespace Belrador.System.API
{
	public class FriendsRejectOfferResponse
		: Belrador.System.API.Internal.APIResponse
	{
		private ResponseData data;
		
		public FriendsRejectOfferResponse()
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
		/// The log label reads FriendRejectOfferResponse, without the s, so search logs by that
		/// text.
		/// </summary>
		public override string ToString()
		{
			return string.Format ("[FriendRejectOfferResponse: data={0}]", data);
		}

		
		/// <summary>
		/// Same field set as the approve and send offer responses, each behind a plain get/set
		/// property.
		/// </summary>
		public class ResponseData
		{
			private int id;
			private int user_id;
			private int offerer_id;
			private bool fresh;
			private string created_at;
			private string updated_at;
			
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
			
			public int OffererId
			{
				get
				{
					return offerer_id;
				}
				set
				{
					offerer_id = value;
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
			/// Prints all six fields in declaration order.
			/// </summary>
			public override string ToString()
			{
				return string.Format("[ResponseData: id={0}, user_id={1}, offerer_id={2}, fresh={3}, created_at={4}, updated_at={5}]", 
					id,
					user_id,	
					offerer_id,
					fresh,
					created_at,
					updated_at);
			}
		}
	}
}
