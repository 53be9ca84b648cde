using System;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
    /// <summary>
    /// アイテム一覧情報取得コマンドレスポンスデータのModel
    /// </summary>
    public class ItemListResponse : APIResponse
    {
        /// <summary>
        /// response result data
        /// </summary>
        private ItemInfo[] data = new ItemInfo[0];

        #region Properties
        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data array.</value>
        public ItemInfo[] Data {
            // Starts as an empty array, not null.
            get { return this.data; }
            set { data = value; }
        }
        #endregion

        #region ToString()
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.ItemListResponse"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.ItemListResponse"/>.</returns>
        public override string ToString ()
        {
            // Appends base.ToString, so the multi-line head output follows the items.
            return string.Format ("[ItemListResponse: data={0}, base={1}]", this.data.ToStrings ().Join (","), base.ToString ());
        }

        /// <summary>
        /// One owned item, as the server sends it.
        /// </summary>
        public class ItemInfo : APIResponseData
        {
            /// <summary>
            /// アイテムID
            /// </summary>
            private int id;
            /// <summary>
            /// マスタアイテムコード
            /// </summary>
            private string mst_item_code;
            /// <summary>
            /// アイテム種別
            /// </summary>
            private int item_type;

            #region Properties

            #region Id
            /// <summary>
            /// アイテムID
            /// </summary>
            public int Id {
                get { return this.id; }
                set { id = value; }
            }
            #endregion

            #region MstItemCode
            /// <summary>
            /// マスタアイテムコード
            /// </summary>
            public string MstItemCode {
                get { return this.mst_item_code; }
                set { mst_item_code = value; }
            }
            #endregion

            #region ItemType
            /// <summary>
            /// アイテム種別
            /// </summary>
            public int ItemType {
                get { return this.item_type; }
                set { item_type = value; }
            }
            #endregion

            #endregion

            /// <summary>
            /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.ItemListResponse.ItemInfo"/>.
            /// </summary>
            /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.ItemListResponse.ItemInfo"/>.</returns>
            public override string ToString ()
            {
                return string.Format ("[ResponseData: id={0}, mst_item_code={1}, item_type={2}]", this.id, this.mst_item_code, this.item_type);
            }

            /// <summary>
            /// Level is always set to 1, because ItemInfo carries no level.
            /// </summary>
            public Item ToItem ()
            {
                Item item = new Item { 
                    Id = this.id,
                    MstItemCode = this.mst_item_code,
                    ItemType = this.item_type,
                    Lv = 1
                };
                return item;
            }

        }
        #endregion
    }

    /// <summary>
    /// Item info extensions.
    /// </summary>
    internal static class ItemInfoExtensions
    {

        /// <summary>
        /// Produces one Item per ItemInfo, in the same order. Array.ConvertAll throws
        /// ArgumentNullException for a null array, and a null element fails inside the lambda.
        /// </summary>
        public static Item[] ToItems (this ItemListResponse.ItemInfo[] itemInfo)
        {
            return Array.ConvertAll<ItemListResponse.ItemInfo,Item>
            (
                itemInfo,
                info => info.ToItem ()
            );
        }
    }
}
