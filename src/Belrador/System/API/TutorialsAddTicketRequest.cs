/*
 * Builds the signed request that adds a tutorial ticket for a given phase number. The phase comes
 * from the first SetParam argument and goes into a public, eagerly created RequestData.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// TutorialsAddTicketRequest
	/// </summary>
	public class TutorialsAddTicketRequest : APIRequestWithSign
	{

		public RequestData data = new RequestData();

		// phase

		#region implemented abstract members of Request

		public override void SetParam (params object[] requestParams)
		{
			// Index 0 must be a boxed int. A null, or a value of another numeric type such as a
			// boxed long, throws when unboxed.
			this.data.Phase = (int)requestParams[0];
		}
		
		#endregion

		// APIRequest内で呼ばれている。

		#region ToString
		public override string ToString ()
		{
			return string.Format ("[OptionsPushRequest: data={0}]", data);
		}

		
		public class RequestData {
			private int phase;
			#region プロパティ

			/// <summary>
			/// phaseの取得、設定
			/// </summary>
			public int Phase {
				get {
					return this.phase;
				}
				set {
					phase = value;
				}
			}


			#endregion

			#region ToString
			public override string ToString ()
			{
				return string.Format ("[RequestData: phase={0}]", phase);
			}
			#endregion
		}
		 


		#endregion
	}
}
