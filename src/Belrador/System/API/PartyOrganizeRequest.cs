/*
 * Builds a signed request that sets the member lineup of one party. SetParam takes a party index
 * and an int array of unit ids, and turns the array into PartyMemberInfo entries stored in the
 * RequestData held by this request. The nested types hold only plain values. Each ToString renders
 * its own fields, and the outer text nests the inner text.
 */
using System;

namespace Belrador.System.API
{
	public class PartyOrganizeRequest : Belrador.System.API.Internal.APIRequestWithSign
	{
		/// <summary>
		/// Created when the request is built, so SetParam can write into it without a null check.
		/// Assigning null through Data before SetParam makes SetParam throw.
		/// </summary>
		private PartyOrganizeRequest.RequestData data = new PartyOrganizeRequest.RequestData();
		public PartyOrganizeRequest.RequestData Data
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
		public PartyOrganizeRequest()
		{
		}
		public override string ToString()
		{
			return string.Format("[PartyOrganizeRequest: data={0}]", this.data);
		}
		/// <summary>
		/// Positional params: [0] is a boxed int party index and [1] is an int[] of unit ids in
		/// lineup order. Orders are 1-based array positions, so ids {101, 205, 330} become (1,101),
		/// (2,205), (3,330). An empty array gives an empty Members array, and a null [1] throws
		/// NullReferenceException at array.Length.
		/// </summary>
		public override void SetParam(params object[] requestParams)
		{
			this.data.Index = (int)requestParams[0];
			int[] array = (int[])requestParams[1];
			global::System.Collections.Generic.List<PartyOrganizeRequest.RequestData.PartyMemberInfo> list = new global::System.Collections.Generic.List<PartyOrganizeRequest.RequestData.PartyMemberInfo>();
			for (int i = 0; i < array.Length; i++)
			{
				list.Add(new PartyOrganizeRequest.RequestData.PartyMemberInfo
				{
					Order = i + 1,
					UnitId = array[i]
				});
			}
			this.data.Members = list.ToArray();
		}
		public class RequestData
		{
			private int index;
			private PartyOrganizeRequest.RequestData.PartyMemberInfo[] members;
			public int Index
			{
				get
				{
					return this.index;
				}
				set
				{
					this.index = value;
				}
			}
			public PartyOrganizeRequest.RequestData.PartyMemberInfo[] Members
			{
				get
				{
					return this.members;
				}
				set
				{
					this.members = value;
				}
			}
			public RequestData()
			{
			}
			public override string ToString()
			{
				return string.Format("[RequestData: index={0}, members={1}]", this.index, global::Extensions.Join(global::Extensions.ToStrings((object[])this.members), ","));
			}
			public class PartyMemberInfo
			{
				private int order;
				private int unit_id;
				public int Order
				{
					get
					{
						return this.order;
					}
					set
					{
						this.order = value;
					}
				}
				public int UnitId
				{
					get
					{
						return this.unit_id;
					}
					set
					{
						this.unit_id = value;
					}
				}
				public PartyMemberInfo()
				{
				}
				public override string ToString()
				{
					return string.Format("[PartyMemberInfo: order={0}, unit_id={1}]", this.order, this.unit_id);
				}
			}
		}
	}
}
