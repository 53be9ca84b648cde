/*
 * Holds the reinforcement history reply: an array of entries, each with fresh, friend and
 * protected flags, an update time and the support user's FriendInfo.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	public class ReinforcementsHistoriesResponse : APIResponse
	{
		public ReinforcementsHistoriesResponse()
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
			return string.Format("[ReinforcementsHistoriesResponse: data={0}]", data.ToStrings().Join(","));
		}

		public class ResponseData
		{
			private bool fresh;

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
			
			private bool friend;

			public bool Friend
			{
				get
				{
					return friend;
				}
				set
				{
					friend = value;
				}
			}
			
			/// <summary>
			/// The field is named protect while its property is IsProtected; ToString prints the
			/// field name.
			/// </summary>
			private bool protect;

			public bool IsProtected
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
			
			/// <summary>
			/// Stored as a string; nothing here parses it into a date or time.
			/// </summary>
			private string update_at;

			public string UpdateAt
			{
				get
				{
					return update_at;
				}
				set
				{
					update_at = value;
				}
			}
			
			private FriendInfo support_user_parameters;

			public FriendInfo SupportUserParameters
			{
				get
				{
					return support_user_parameters;
				}
				set
				{
					support_user_parameters = value;
				}
			}
			
			public override string ToString()
			{
				// support_user_parameters prints through FriendInfo's ToString, or as empty text
				// when null.
				return string.Format("[ResponseData: fresh={0}, friend={1}, protect={2}, update_at={3}, support_user_parameters={4}]", fresh, friend, protect, update_at, support_user_parameters);
			}
		}
	}
}
