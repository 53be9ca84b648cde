/*
 * A signed registration request. SetParam takes the name, princess code and invite code in that
 * order; a non-string argument throws InvalidCastException.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// ユーザー登録 (名前, 姫コード, 招待コード)
	/// </summary>
	public class UserRegistRequest : APIRequestWithSign
	{
		public RequestData data = new RequestData();

		public override void SetParam(params object[] requestParams)
		{
			data.name = (string)requestParams[0];
			data.mst_princess_code = (string)requestParams[1];
			data.invite_code = (string)requestParams[2];
		}

		public class RequestData
		{
			public string name;
			public string mst_princess_code;
			public string invite_code;
		}
	}
}
