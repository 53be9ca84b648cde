/*
 * Holds the period master data download as one compressed byte array and expands it on demand.
 * Unzip passes the bytes to PeriodMasterUnzippedData.ExtractMastersFromZipData, which decompresses
 * them with Zip.Unzip and unpacks them with a MessagePack ObjectPacker into a version string and
 * three tables. Each Unzip call repeats the whole expansion, because nothing is cached.
 */
using System;
using Belrador.System.API.Internal;
using System.IO;
using MsgPack;
using Belrador.System.Crypt;
using System.Collections.Generic;

namespace Belrador.System.API
{
    public class PeriodMasterResponse : APIResponse
    {
        /// <summary>
        /// response result data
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

        #region ToString()
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.PeriodMasterResponse"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.PeriodMasterResponse"/>.</returns>
        public override string ToString ()
        {
            // Reports only the compressed size, e.g. "  size [512]" for a 512-byte blob, and
            // prints "(null)" when either the data object or the blob is missing.
            List<string> result = new List<string>();
            result.Add ("MsterResponse {");
            if((this.data != null)&&(this.Data.ZippedMasters!=null)){
                result.Add ("  size [" + this.Data.ZippedMasters.Length + "]");
            }else{
                result.Add ("  (null)");
            }
            result.Add ("}");

            return string.Join ("\n", result.ToArray());
        }
        #endregion

        /// <summary>
        /// 期間限定マスターデータ取得コマンドレスポンスデータのModel
        /// </summary>
        public class ResponseData : APIResponseData
        {
            /// <summary>
            /// 圧縮されたマスターデータ
            /// </summary>
            private byte[] masters;

            #region Properties
            /// <summary>
            /// 圧縮されたマスターデータ
            /// </summary>
            public byte[] ZippedMasters {
                // Returns the stored array itself, not a copy.
                get { return this.masters; }
                set { masters = value; }
            }
            #endregion

            /// <summary>
            /// 圧縮されたデータを展開して返却します。
            /// </summary>
            /// <returns>展開されたマスターデータ一式</returns>
            public PeriodMasterUnzippedData Unzip ()
            {
                // Returns a new object on each call; the blob is passed on with no null check.
                return PeriodMasterUnzippedData.ExtractMastersFromZipData (this.masters);
            }
        }
    }

    /// <summary>
    /// Period master unzipped data.
    /// </summary>
    public class PeriodMasterUnzippedData {
        /// <summary>
        /// No field has an initializer, so each stays null unless the unpacker or a setter assigns
        /// it; unlike MasterUnzippedData, this class has no ToString override.
        /// </summary>
        private String version;
        private MstQuestEventTerm[] mst_quest_event_terms;
        private MstQuestCampaign[] mst_quest_campaigns;
        private MstGachaCampaign[] mst_gacha_campaigns;

        #region Properties
        public String Version {
            get { return version; }
            set { version = value; }
        }

        public MstQuestEventTerm[] MstQuestEventTerms {
            get { return mst_quest_event_terms; }
            set { mst_quest_event_terms = value; }
        }

        public MstQuestCampaign[] MstQuestCampaigns {
            get { return mst_quest_campaigns; }
            set { mst_quest_campaigns = value; }
        }

        public MstGachaCampaign[] MstGachaCampaigns {
            get { return mst_gacha_campaigns; }
            set { mst_gacha_campaigns = value; }
        }
        #endregion

        #region 圧縮マスターデータを展開する
        /// <summary>
        /// 圧縮されたデータを展開して返却します。
        /// </summary>
        /// <returns>展開された期間限定マスターデータ一式</returns>
        public static PeriodMasterUnzippedData ExtractMastersFromZipData (byte[] zipped)
        {
            // zip展開
            byte[] unzipped = Zip.Unzip (zipped);

            ObjectPacker packer = new ObjectPacker (true);
            // The result is returned unchecked, and this method never calls
            // SaveUnzippedMasterData.
            PeriodMasterUnzippedData masters = packer.Unpack<PeriodMasterUnzippedData> (unzipped);

            // Attention			
            // ここでで展開した後のデータのデバッグ保存は行わない。
            // 圧縮前のデータを保存すると容量が大きすぎてエラーになる。
            return masters;
        }

        /// <summary>
        /// (デバッグ時のみ)
        /// zip展開後の期間限定マスターデータを保存します。
        /// </summary>
        [global::System.Diagnostics.Conditional ("DEBUG")]
        public static void SaveUnzippedMasterData (byte[] unzippedMasterData)
        {			
            // Conditional("DEBUG") drops every call, arguments included, from builds without the
            // DEBUG symbol. The file name differs from the one MasterUnzippedData uses, so both
            // saves can sit side by side, and FileMode.Create overwrites the previous save of this
            // kind.
            string filePath = Path.Combine (RuntimeInfo.TemporaryCachePath, "UnzippedPeriodMasterData.bin");
            using (FileStream fs = new FileStream (filePath, FileMode.Create)) {
                // The file has already been created or emptied at this point, so a null array
                // throws here and leaves an empty file.
                fs.Write (unzippedMasterData, 0, unzippedMasterData.Length);
                fs.Close ();
            }
        }
        #endregion
    }
}
