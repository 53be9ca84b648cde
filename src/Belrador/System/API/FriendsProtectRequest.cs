/*
 * Request that sets the protect flag for friends. SetParam replaces Targets with a one-element
 * array built from two arguments: argument 0, a boxed int friend user id, and argument 1, a boxed
 * bool. Any targets assigned earlier through Data are dropped.
 */
using UnityEngine;

namespace Belrador.System.API
{
	public class FriendsProtectRequest
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		private RequestData data = new RequestData();
		
		public FriendsProtectRequest()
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
			return string.Format ("[FriendsProtectRequest: data={0}]", data);
		}

		/// <summary>
		/// Both casts must match exactly: passing a long or a string for either position throws
		/// InvalidCastException before Targets is touched.
		/// </summary>
		public override void SetParam(params object[] requestParams)
		{
			data.Targets = new RequestData.ProtectTarget[]{
				new RequestData.ProtectTarget(){
					FriendUserId = (int)requestParams[0],
					Protect = (bool)requestParams[1]
				}
			};
		}

		/// <summary>
		/// Holds the target array, which stays null until SetParam or the Targets setter fills it.
		/// </summary>
		public class RequestData
		{
			private ProtectTarget[] targets;
			
			public RequestData()
			{}
			
			
			public ProtectTarget[] Targets
			{
				get
				{
					return this.targets;
				}
				set
				{
					targets = value;
				}
			}
			
			public override string ToString()
			{
				return string.Format ("[RequestData: targets={0}]", targets.ToStrings().Join(","));
			}
	
			/// <summary>
			/// Pairs one friend user id with the protect value to apply to that friend.
			/// </summary>
			public class ProtectTarget
			{
				private int friend_user_id;
				private bool protect;
				
				public ProtectTarget()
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
					return string.Format ("[ProtectTarget: friend_user_id={0}, protect={1}]", friend_user_id, protect);
				}
			}		
		}
	}
}
