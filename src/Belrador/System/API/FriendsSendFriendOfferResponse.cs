/*
 * Response describing the offer record created when a friend offer is sent. The record holds its
 * id, a user id, an offerer id, a fresh flag and two string timestamps. data starts null until the
 * Data setter fills it.
 */
namespace Belrador.System.API
{
	public class FriendsSendFriendOfferResponse
		: Belrador.System.API.Internal.APIResponse
	{
		private ResponseData data;
		
		public FriendsSendFriendOfferResponse()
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
		
		public override string ToString()
		{
			return string.Format ("[FriendsSendFriendOfferResponse: data={0}]", data);
		}

		/// <summary>
		/// Plain holder with one get/set property per field; the timestamps are not parsed here.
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
			/// Leaves user_id out, so logs show only five of the six fields.
			/// </summary>
			public override string ToString()
			{
				return string.Format("[ResponseData: id={0}, offerer_id={1}, fresh={2}, created_at={3}, updated_at={4}]", 
					id,
					offerer_id,
					fresh,
					created_at,
					updated_at);
			}
		}
	}
}
