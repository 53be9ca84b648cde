using System;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
    /// <summary>
    /// Response to the prize rate map request. The payload sits in Data, next to the shared head
    /// inherited from APIResponse.
    /// </summary>
    public class GachasPrizeRateMapResponse : APIResponse
    {
        /// <summary>
        /// response data
        /// </summary>
        private ResponseData data;
        #region Properties
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public ResponseData Data {
            get { return this.data; }
            set { data = value; }
        }
        #endregion

        public GachasPrizeRateMapResponse ()
        {
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.GachasPrizeRateMapResponse"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.GachasPrizeRateMapResponse"/>.</returns>
        public override string ToString ()
        {
            // data is formatted through ResponseData.ToString. A null data prints as an empty
            // value, because string.Format writes null arguments as empty.
            return string.Format ("[GachasPrizeRateMapResponse: data={0}]", this.data);
        }
    
        /// <summary>
        /// ガチャレスポンスデータのModel
        /// </summary>
        public class ResponseData
        {
            /// <summary>
            /// 排出率マップまとめ
            /// </summary>
            private RateMap[] rate_map;
            /// <summary>
            /// 確定ガチャの期間ID
            /// </summary>
            private int campaign_sequential_id;

            #region Properties
            /// <summary>
            /// 排出率マップまとめ
            /// </summary>
            public RateMap[] Rate_map {
                get { return this.rate_map; }
                set { rate_map = value; }
            }
            /// <summary>
            /// 確定ガチャの期間ID
            /// </summary>
            public int Campaign_sequential_id {
                get { return this.campaign_sequential_id; }
                set { campaign_sequential_id = value; }
            }
            #endregion

            /// <summary>
            /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.GachasPrizeRateMapResponse.ResponseData"/>.
            /// </summary>
            /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.GachasPrizeRateMapResponse.ResponseData"/>.</returns>
            public override string ToString ()
            {
                // rate_map is an array, so it prints as the array type name, not as its entries.
                return string.Format ("[ResponseData: rate_map={0}, campaign_sequential_id={1}]", this.rate_map, this.campaign_sequential_id);
            }

            /// <summary>
            /// One rarity tier and its draw rate. Rate is kept exactly as received; nothing here
            /// scales or normalises it.
            /// </summary>
            public class RateMap
            {
                /// <summary>
                /// レアリティ
                /// </summary>
                private int rarity;
                /// <summary>
                /// 排出率
                /// </summary>
                private double rate;

                #region Properties
                /// <summary>
                /// レアリティ
                /// </summary>
                public int Rarity {
                    get { return this.rarity; }
                    set { rarity = value; }
                }
                /// <summary>
                /// 排出率
                /// </summary>
                public double Rate {
                    get { return this.rate; }
                    set { rate = value; }
                }
                #endregion

                /// <summary>
                /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.GachasPrizeRateMapResponse.ResponseData.RateMap"/>.
                /// </summary>
                /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.GachasPrizeRateMapResponse.ResponseData.RateMap"/>.</returns>
                public override string ToString ()
                {
                    return string.Format ("[RateMap: rarity={0}, rate={1}]", this.rarity, this.rate);
                }
            }

        }
    
    }
}
