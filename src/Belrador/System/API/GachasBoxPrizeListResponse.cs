/*
 * Response listing box gacha prizes, each with a type, a code, a count, a rarity and an obtain
 * flag. data starts null and is set only through Data.
 */
using System.Linq;

namespace Belrador.System.API
{
	public class GachasBoxPrizeListResponse
		: Belrador.System.API.Internal.APIResponse
	{
		private BoxGachaPrizeInfo[] data;
		
		public GachasBoxPrizeListResponse()
		{}
		
		
		public BoxGachaPrizeInfo[] Data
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
		
		/// <summary>
		/// The log label reads BoxGachasPrizeListResponse, whose word order differs from the class
		/// name.
		/// </summary>
		public override string ToString()
		{
			return string.Format ("[BoxGachasPrizeListResponse: data={0}]", data.ToStrings().Join(","));
		}

		/// <summary>
		/// One prize slot; all five of its fields appear in ToString.
		/// </summary>
		public class BoxGachaPrizeInfo
		{
			private int prize_type;
			private string prize_code;
			private int prize_num;
			private int rarity;
			private bool obtain;
			
			public BoxGachaPrizeInfo()
			{	
			}
								
			public int PrizeType
			{
				get
				{
					return this.prize_type;
				}
				set
				{
					prize_type = value;
				}
			}
			
			public string PrizeCode
			{
				get
				{
					return this.prize_code;
				}
				set
				{
					prize_code = value;
				}
			}
			
			public int PrizeNum
			{
				get
				{
					return this.prize_num;
				}
				set
				{
					prize_num = value;
				}
			}
			
			public int Rarity
			{
				get
				{
					return this.rarity;
				}
				set
				{
					rarity = value;
				}
			}

			/// <summary>
			/// Plain get/set over the obtain flag.
			/// </summary>
			public bool Obtain
			{
				get
				{
					return this.obtain;
				}
				set
				{
					obtain = value;
				}
			}
			
			public override string ToString()
			{
				return string.Format ("[BoxGachaPrizeInfo: prize_type={0}, prize_code={1}, prize_num={2}, rarity={3}, obtain={4}]", prize_type, prize_code, prize_num, rarity, obtain);
			}

		}
	}
}
