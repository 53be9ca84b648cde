/*
 * Holds the reply to evolving a unit. Its payload is the resulting UnitInfo under the name target,
 * printed through that type's own ToString.
 */
using Belrador.System.API.Internal;
using Belrador.System.API.Common;

namespace Belrador.System.API
{
	/// <summary>
	/// ユニットの進化
	/// </summary>
	public class UnitEvolveResponse : APIResponse
	{

		/// <summary>
		/// Stays null until the reply is filled in. ToString then prints an empty data value
		/// instead of throwing.
		/// </summary>
		private ResponseData data;
		
		#region プロパティ
		
		public ResponseData Data {
			get { return this.data;}
			set { this.data = value;}
		}
		
		#endregion
		
		public override string ToString ()
		{
			return string.Format ("[UnitEvolveResponse: data={0}]", data);
		}
		

		public class ResponseData{
			private UnitInfo target;
			#region プロパティ
			/// <summary>
			/// targetの取得、設定
			/// </summary>
			public UnitInfo Target {
				get {
					return this.target;
				}
				set {
					target = value;
				}
			}


			#endregion

			public override string ToString ()
			{
				return string.Format ("[ResponseData: target={0}]", target);
			}

		}
	}
}
