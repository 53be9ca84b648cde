using Belrador.System.API.Internal;

namespace Belrador.System.API
{
    /// <summary>
    /// Response to resetting the gained box prizes. Data is an array and stays null until something
    /// assigns it.
    /// </summary>
    public class GachasResetGainedBoxPrizesResponse : APIResponse
    {
        /// <summary>
        /// response data
        /// </summary>
        private ResponseData[] data;
        #region Properties
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public ResponseData[] Data {
            get { return this.data; }
            set { data = value; }
        }
        #endregion

        public GachasResetGainedBoxPrizesResponse ()
        {
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.GachasResetGainedBoxPrizesResponse"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.GachasResetGainedBoxPrizesResponse"/>.</returns>
        public override string ToString ()
        {
            // Each entry is turned into a string, and the results are joined with commas.
            return string.Format ("[GachasResetGainedBoxPrizesResponse: data={0}]", data.ToStrings ().Join (","));
        }
    
        /// <summary>
        /// ガチャボックス報酬リセットコマンドレスポンスデータのModel
        /// </summary>
        public class ResponseData
        {
            private string dummy;
        }
    
    }
}
