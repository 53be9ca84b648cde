/*
 * Signed request that reports a change in a princess's temper. RequestData carries an array of
 * Fluctuation entries, and each entry pairs an int cause with a count. SetParam builds a
 * one-element array from two positional ints and replaces any array set before.
 */
namespace Belrador.System.API
{
	public class PrincessesTemperRequest : Belrador.System.API.Internal.APIRequestWithSign
	{
		public class Fluctuation
		{
			private int cause;
			private int count;
			public int Cause
			{
				get
				{
					return this.cause;
				}
				set
				{
					this.cause = value;
				}
			}
			public int Count
			{
				get
				{
					return this.count;
				}
				set
				{
					this.count = value;
				}
			}
			public Fluctuation()
			{
			}
			public override string ToString()
			{
				return string.Format("[Fluctuation: cause={0}, count={1}]", this.cause, this.count);
			}
		}
		public class RequestData
		{
			private PrincessesTemperRequest.Fluctuation[] fluctuate;
			public PrincessesTemperRequest.Fluctuation[] Fluctuate
			{
				get
				{
					return this.fluctuate;
				}
				set
				{
					this.fluctuate = value;
				}
			}
			public RequestData()
			{
			}
			public override string ToString()
			{
				return string.Format("[RequestData: fluctuate={0}]", this.fluctuate);
			}
		}
		private PrincessesTemperRequest.RequestData data = new PrincessesTemperRequest.RequestData();
		public PrincessesTemperRequest.RequestData Data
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
		public PrincessesTemperRequest()
		{
		}
		public override string ToString()
		{
			return string.Format("[PrincessesTemperRequest: data={0}]", this.data);
		}
		public override void SetParam(params object[] requestParams)
		{
			// Positional params: [0] is the cause and [1] is the count, both boxed ints. For
			// example, (3, 2) sends one entry with Cause 3 and Count 2. Any params after [1] are
			// ignored.
			this.data.Fluctuate = new PrincessesTemperRequest.Fluctuation[]
			{
				new PrincessesTemperRequest.Fluctuation
				{
					Cause = (int)requestParams[0],
					Count = (int)requestParams[1]
				}
			};
		}
	}
}
