/*
 * Response listing offers the user has received. Each entry has the offerer's profile, a fresh
 * flag, a creation timestamp, a reinforcement entry and a Received flag. GetReinforcemnents maps
 * the list to its reinforcement entries through Convert. The extension GetNewOfferCount counts the
 * entries not yet marked received.
 */
using System;
using System.Linq;

namespace Belrador.System.API
{
	using Reinforcement = Belrador.System.API.Common.Reinforcement;
	public class FriendsOfferedsResponse
		: Belrador.System.API.Internal.APIResponse
	{
		
		private ResponseData[] data;
		
		public FriendsOfferedsResponse()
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
			return string.Format ("[FriendsOfferedsResponse: data={0}]", data.ToStrings().Join(","));
		}

		/// <summary>
		/// The selector reads each offer's Reinforcement, yielding null for offers where it was
		/// never set.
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
			private Belrador.System.API.Common.Reinforcement m_reinforcementData;
			private bool m_received;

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
			/// Returns the user_parameters field; the property name differs from the field, but
			/// they hold the same value.
			/// </summary>
			public Belrador.System.API.Common.FriendInfo OffererParameters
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

			public Reinforcement Reinforcement
			{
				get { return m_reinforcementData; }
				set { m_reinforcementData = value; }
			}

			/// <summary>
			/// Read by GetNewOfferCount, where false marks an offer as new.
			/// </summary>
			public bool Received
			{
				get { return m_received; }
				set { m_received = value; }
			}
			
			/// <summary>
			/// Omits Received and the reinforcement, so logs do not show whether an offer is new.
			/// </summary>
			public override string ToString()
			{
				return string.Format ("[ResponseData: fresh={0}, offerer_parameters={1}, created_at={2}]", fresh, user_parameters, created_at);
			}
		}	
	}

	public static class FriendsOfferedsResponseExtensions
	{
		/// <summary>
		/// Array.FindAll collects the entries whose Received is false, and the count of that subset
		/// is returned. For example, three offers flagged true, false, false give 2, and an empty
		/// array gives 0. A null array makes Array.FindAll throw ArgumentNullException.
		/// </summary>
		public static int GetNewOfferCount(this FriendsOfferedsResponse.ResponseData[] offerList)
		{
			FriendsOfferedsResponse.ResponseData[] newOfferList = Array.FindAll(offerList, o =>
			                                                                                {
				return o.Received == false;
			} );
			return newOfferList.Length;
		}
	}
}
