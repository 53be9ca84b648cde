/*
 * Response for a temper change. ResponseData holds an int array of temper values, and its ToString
 * joins them with commas. The constructor does not create Data, so it stays null until assigned.
 */
using Belrador.System.API.Internal;
using System.Linq;

namespace Belrador.System.API
{
	public class PrincessesTemperResponse : Belrador.System.API.Internal.APIResponse
	{
		public class ResponseData
		{
			private int[] temper;
			public int[] Temper
			{
				get
				{
					return this.temper;
				}
				set
				{
					this.temper = value;
				}
			}
			public ResponseData()
			{
			}
			public override string ToString()
			{
				return string.Format("[ResponseData: temper={0}]", global::Extensions.Join(global::Extensions.ToStrings(this.temper), ","));
			}
		}
		private PrincessesTemperResponse.ResponseData data;
		public PrincessesTemperResponse.ResponseData Data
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
		public PrincessesTemperResponse()
		{
		}
		public override string ToString()
		{
			return string.Format("[PrincessesTemperResponse: data={0}]", this.data);
		}
	}
}
