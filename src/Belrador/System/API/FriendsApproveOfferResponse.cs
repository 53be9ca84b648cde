/*
 * Response describing a single friend offer record after approval. The record holds an id, the
 * receiving user, the offerer, a fresh flag and two timestamps. data starts null and is filled
 * only through the Data setter, and ToString prints an empty value while it is null.
 */
namespace Belrador.System.API
{
	public class FriendsApproveOfferResponse
		: Belrador.System.API.Internal.APIResponse
	{
		private ResponseData data;
		
		public FriendsApproveOfferResponse()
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
			return string.Format ("[FriendsApproveOfferResponse: data={0}]", data);
		}

		
		/// <summary>
		/// Plain holder whose created_at and updated_at stay as raw strings. They are not parsed
		/// here, so callers must handle their format themselves.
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
			/// Lists all six fields in declaration order for logging.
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
