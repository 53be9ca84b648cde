using System;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
    /// <summary>
    /// Response carrying the number of element pieces held for each of fire, water, thunder, light
    /// and dark.
    /// </summary>
    public class ItemElementPiecesResponse : APIResponse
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

        public ItemElementPiecesResponse ()
        {
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.ItemElementPiecesResponse"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.ItemElementPiecesResponse"/>.</returns>
        public override string ToString ()
        {
            // A null data prints as an empty value.
            return string.Format ("[ItemElementPiecesResponse: data={0}]", this.data);
        }
     
        /// <summary>
        /// レスポンス情報データのModel
        /// </summary>
        public class ResponseData
        {
            #region プロパティ
            /// <summary>
            /// 火のエレメントかけら
            /// </summary>
            private int fire_num;
            /// <summary>
            /// 水のエレメントかけら
            /// </summary>
            private int water_num;
            /// <summary>
            /// 雷のエレメントかけら
            /// </summary>
            private int thunder_num;
            /// <summary>
            /// 光のエレメントかけら
            /// </summary>
            private int light_num;
            /// <summary>
            /// 闇のエレメントかけら
            /// </summary>
            private int dark_num;

            #region fire_num
            /// <summary>
            /// 火のエレメントかけら
            /// </summary>
            public int FireNum {
                get { return this.fire_num; }
                set { fire_num = value; }
            }
            #endregion

            #region WaterNum
            /// <summary>
            /// 水のエレメントかけら
            /// </summary>
            public int WaterNum {
                get { return this.water_num; }
                set { water_num = value; }
            }
            #endregion

            #region ThunderNum
            /// <summary>
            /// 雷のエレメントかけら
            /// </summary>
            public int ThunderNum {
                get { return this.thunder_num; }
                set { thunder_num = value; }
            }
            #endregion

            #region LightNum
            /// <summary>
            /// 光のエレメントかけら
            /// </summary>
            public int LightNum {
                get { return this.light_num; }
                set { light_num = value; }
            }
            #endregion

            #region DarkNum
            /// <summary>
            /// 闇のエレメントかけら
            /// </summary>
            public int DarkNum {
                get { return this.dark_num; }
                set { dark_num = value; }
            }
            #endregion
            #endregion

            /// <summary>
            /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.ItemElementPiecesResponse.ResponseData"/>.
            /// </summary>
            /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.ItemElementPiecesResponse.ResponseData"/>.</returns>
            public override string ToString ()
            {
                // Prints the five counts in a fixed order: fire, water, thunder, light, dark.
                return string.Format ("[ResponseData: fire_num={0}, water_num={1}, thunder_num={2}, light_num={3}, dark_num={4}]", this.fire_num, this.water_num, this.thunder_num, this.light_num, this.dark_num);
            }
        }
    }
}
