/*
 * Response for a gacha draw, holding the drawn prizes and the bonus prizes as arrays of GachaData.
 * Unlike the other responses here, its constructor creates an empty ResponseData, so Data is
 * non-null by default. Both prize arrays still start null. Each GachaData carries a prize type, a
 * code, a count, a rarity and a send-to-box flag.
 */
using System;

namespace Belrador.System.API
{
	public class GachaResponse
		: Belrador.System.API.Internal.APIResponse
	{
		private ResponseData data;

		public GachaResponse()
		{
			data = new ResponseData ();
		}


		public ResponseData Data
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
		/// Logs only the main prize list, not the bonus prizes.
		/// </summary>
		public override string ToString()
		{
			return string.Format(
				"[GachaResponse: data={0}]", 
				data.Gacha_prizes.ToStrings().Join(","));
		}
	
		public class ResponseData 
			: Belrador.System.API.Internal.APIResponseData
		{		
			
			private GachaData[] gacha_prizes;
			private GachaData[] bonus_prizes;
			
			public ResponseData(){


			}


			/// <summary>
			/// Get-only, so code outside the class cannot replace the array through this property.
			/// </summary>
			public GachaData[] Gacha_prizes{
				get{
					return gacha_prizes;
				}
			}

			public GachaData[] Bonus_prizes{
				get{
					return bonus_prizes;
				}
			}

			/// <summary>
			/// Passes the arrays straight to String.Format, which prints their type names rather
			/// than their elements.
			/// </summary>
			public override string ToString ()
			{
				return String.Format ("[ResponseData: gacha_prizes={0}, bonus_prizes={1}]", gacha_prizes, bonus_prizes);
			}
			

			public class GachaData
			{
				private int prize_type;
				private string prize_code;
				private int prize_num;
				private int rarity;
				/// <summary>
				/// Public field that is also reachable through Is_send_box, which reads and writes
				/// the same value. ToString leaves it out.
				/// </summary>
				public bool is_send_box;
				
				public GachaData()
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
						this.prize_type = value;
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
						this.prize_code = value;
					}
				}
				
				public int PrizeNum
				{
					get
					{
						return prize_num;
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
						return rarity;
					}
					set
					{
						rarity = value;
					}
				}

				public bool Is_send_box{
					get{
						return is_send_box;
					}
					set{
						is_send_box = value;
					}
				}
				
				public override string ToString()
				{
					return string.Format ("[GachaData: prize_type={0}, prize_code={1}, prize_num={2}, rarity={3}]", prize_type, prize_code, prize_num, rarity);
				}
				
			}
		}
	}
}
