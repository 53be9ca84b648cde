/*
 * Response holding a list of friends. Each entry has a profile, a fresh flag, a creation
 * timestamp, a protect flag and a reinforcement entry. GetReinforcemnents passes the list to
 * Convert with a selector that picks each friend's Reinforcement. data starts null and is set
 * through Data.
 */
using System;
using System.Linq;

namespace Belrador.System.API
{
	using Reinforcement = Belrador.System.API.Common.Reinforcement;
	public class FriendsFriendsResponse
		: Belrador.System.API.Internal.APIResponse
	{
		/// <summary>
		/// Null until the Data setter assigns it, so GetReinforcemnents and ToString hand a null
		/// array to their helpers before then.
		/// </summary>
		private ResponseData[] data;
		
		public FriendsFriendsResponse()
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
			return string.Format ("[FriendsFriendsResponse: data={0}]", data.ToStrings().Join(","));
		}

		/// <summary>
		/// The selector reads the Reinforcement property, so it yields null for any friend whose
		/// Reinforcement was never set.
		/// </summary>
		public Reinforcement[] GetReinforcemnents()
		{
			return data.Convert<ResponseData, Reinforcement> (friend => friend.Reinforcement);
		}
	
		public class ResponseData
		{
			private bool fresh;
			private Belrador.System.API.Common.FriendInfo user_parameters;
			private string created_at;
			private bool protect;
			private Belrador.System.API.Common.Reinforcement m_reinforcementData;

			public ResponseData()
			{
				
			}
			
			public bool Fresh
			{
				get
				{
					return this.fresh;
				}
				set
				{
					fresh = value;
				}
			}
			
			/// <summary>
			/// Exposes the user_parameters field under a different name; both refer to the same
			/// FriendInfo.
			/// </summary>
			public Belrador.System.API.Common.FriendInfo FriendUserParameters
			{
				get
				{
					return this.user_parameters;
				}
				set
				{
					this.user_parameters = value;
				}
			}
			
			public string Created_at
			{
				get
				{
					return this.created_at;
				}
				set
				{
					this.created_at = value;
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
					this.protect = value;
				}
			}

			/// <summary>
			/// Backed by m_reinforcementData; this is the value GetReinforcemnents collects.
			/// </summary>
			public Reinforcement Reinforcement
			{
				get
				{
					return this.m_reinforcementData;
				}
				set { m_reinforcementData = value; }
			}
			
			/// <summary>
			/// Leaves the reinforcement out, so logged lines do not show it.
			/// </summary>
			public override string ToString()
			{
				return string.Format ("[ResponseData: fresh={0}, user_parameters={1}, created_at={2}, protect={3}]", fresh, user_parameters, created_at, protect);
			}
		}	
	}
}
