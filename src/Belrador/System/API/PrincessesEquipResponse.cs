/*
 * Response for equipping a princess. ResponseData carries the resulting Princess and an int
 * coordination difference, and ToString nests the princess text inside the outer label.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	public class PrincessesEquipResponse : Belrador.System.API.Internal.APIResponse
	{
		private PrincessesEquipResponse.ResponseData data;
		public PrincessesEquipResponse.ResponseData Data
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
		public PrincessesEquipResponse()
		{
		}
		public override string ToString()
		{
			return string.Format("[PrincessesEquipResponse: data={0}]", this.data);
		}
		public class ResponseData
		{
			private Princess princess;
			private int coordination_diff;
			public Princess Princess
			{
				get
				{
					return this.princess;
				}
				set
				{
					this.princess = value;
				}
			}
			/// <summary>
			/// This is a plain int with no range check, so negative values pass through unchanged.
			/// </summary>
			public int CoordinationDiff
			{
				get
				{
					return this.coordination_diff;
				}
				set
				{
					this.coordination_diff = value;
				}
			}
			public ResponseData()
			{
			}
			public override string ToString()
			{
				return string.Format("[ResponseData: princess={0}]", this.princess);
			}
		}
	}
}
