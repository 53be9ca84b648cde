/*
 * Response holding one FriendInfo for a search result. data starts null, and ToString prints an
 * empty value until Data is set.
 */
namespace Belrador.System.API
{
	public class FriendsSearchResponse
		: Belrador.System.API.Internal.APIResponse
	{
		private Belrador.System.API.Common.FriendInfo data;

		public FriendsSearchResponse()
		{}
		
		public Belrador.System.API.Common.FriendInfo Data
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
			return string.Format ("[FriendsSearchResponse: data={0}]", data);
		}
	}
}
