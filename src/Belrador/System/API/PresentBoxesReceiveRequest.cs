/*
 * Signed request that receives one present box. SetParam reads a single boxed int id into the
 * RequestData that the request creates up front, and ToString nests that data's text.
 */
namespace Belrador.System.API
{
	public class PresentBoxesReceiveRequest : Belrador.System.API.Internal.APIRequestWithSign
	{
		private PresentBoxesReceiveRequest.RequestData data = new PresentBoxesReceiveRequest.RequestData();
		public PresentBoxesReceiveRequest.RequestData Data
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
		public PresentBoxesReceiveRequest()
		{
		}
		public override string ToString()
		{
			return string.Format("[PresentBoxesReceiveRequest: data={0}]", this.data);
		}
		public override void SetParam(params object[] requestParams)
		{
			// requestParams[0] must be a boxed int. A null slot throws NullReferenceException on
			// unboxing, and any other type throws InvalidCastException.
			this.data.Id = (int)requestParams[0];
		}
		public class RequestData
		{
			private int id;
			public int Id
			{
				get
				{
					return this.id;
				}
				set
				{
					this.id = value;
				}
			}
			public RequestData()
			{
			}
			public override string ToString()
			{
				return string.Format("[RequestData: id={0}]", this.id);
			}
		}
	}
}
