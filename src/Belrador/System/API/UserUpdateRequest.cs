/*
 * A signed request that changes the user name and comment; SetParam expects exactly those two
 * strings, at indexes 0 and 1.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// ユーザー名とコメントの変更
	/// </summary>
	public class UserUpdateRequest : APIRequestWithSign
	{
		public RequestData data = new RequestData();

		public override void SetParam(params object[] requestParams)
		{
			data.name = (string)requestParams[0];
			data.comment = (string)requestParams[1];
		}

		public class RequestData
		{
			public string name;
			public string comment;
		}
	}
}
