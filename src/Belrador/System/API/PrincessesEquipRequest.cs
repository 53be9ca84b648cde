/*
 * Signed request that equips items on a princess. SetParam stores one PrincessEquipment value in
 * the RequestData that the request creates up front. Data is private, so code outside this class
 * fills the request only through SetParam.
 */
namespace Belrador.System.API
{
	public class PrincessesEquipRequest : Belrador.System.API.Internal.APIRequestWithSign
	{
		private PrincessesEquipRequest.RequestData data = new PrincessesEquipRequest.RequestData();
		private PrincessesEquipRequest.RequestData Data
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
		public PrincessesEquipRequest()
		{
		}
		public override string ToString()
		{
			return string.Format("[PrincessesEquipRequest: data={0}]", this.data);
		}
		public override void SetParam(params object[] requestParams)
		{
			// requestParams[0] must hold a PrincessEquipment; a value of another type throws
			// InvalidCastException.
			this.data.EquipItems = (PrincessEquipment)requestParams[0];
		}
		public class RequestData
		{
			private PrincessEquipment equip_items;
			public PrincessEquipment EquipItems
			{
				get
				{
					return this.equip_items;
				}
				set
				{
					this.equip_items = value;
				}
			}
			public RequestData()
			{
			}
			public override string ToString()
			{
				return string.Format("[RequestData: equip_items={0}]", this.equip_items);
			}
		}
	}
}
