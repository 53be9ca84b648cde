/*
 * Builds the signed request that locks or unlocks units. The payload is an array of ProtectTarget
 * entries, each pairing a unit id with a protect flag, although SetParam always fills it with
 * exactly one entry.
 */
using Belrador.System.API.Internal;


namespace Belrador.System.API
{
	/// <summary>
	/// ユニットのロック
	/// </summary>
	/// Belrador.System.API.UnitProtectRequest
	public class UnitProtectRequest : APIRequestWithSign
	{
		private RequestData data = new RequestData();
		
		#region プロパティ
		
		public RequestData Data {
			get { return this.data;}
			set { this.data = value;}
		}
		
		#endregion
		
		public override string ToString ()
		{
			return string.Format ("[UnitProtectRequest: data={0}]", data);
		}



		#region implemented abstract members of Request
		public override void SetParam (params object[] requestParams)
		{
			// Replaces any earlier targets with a new one-element array. Arguments 42 and true
			// give a single target with UnitId 42 and Protect true. Both arguments are unboxed, so
			// null at either index throws.
			this.data.Targets = new []{
				new RequestData.ProtectTarget{
					UnitId = (int)requestParams[0],
					Protect = (bool)requestParams[1]
				}
			};
			
			
		}
		public class RequestData{
			private ProtectTarget[] targets;
			#region プロパティ
			/// <summary>
			/// targetsの取得、設定
			/// </summary>
			public ProtectTarget[] Targets {
				get {
					return this.targets;
				}
				set {
					targets = value;
				}
			}

			#endregion
			
			public override string ToString ()
			{
				// Each target is rendered through its own ToString and the results are joined with
				// commas.
				return string.Format ("[RequestData: targets={0}]", targets.ToStrings().Join(","));
			}

			public class ProtectTarget{
				private int id;
				
				private bool protect;


				/// <summary>
				/// unit_idの取得、設定
				/// </summary>
				public int UnitId {
					get {
						return this.id;
					}
					set {
						id = value;
					}
				}


				/// <summary>
				/// protectの取得、設定
				/// </summary>
				public bool Protect {
					get {
						return this.protect;
					}
					set {
						protect = value;
					}
				}

				public override string ToString ()
				{
					return string.Format ("[ProtectTarget: unit_id={0}, protect={1}]", id, protect);
				}
			}
		}
		#endregion
	}
}
