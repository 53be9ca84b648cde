using Belrador.System.API.Internal;

namespace Belrador.System.API
{
    /// <summary>
    /// Data starts as an empty array, so ToString can run before anything is assigned. The setter
    /// still accepts null.
    /// </summary>
    public class ItemEvolveMaterialsResponse : APIResponse
    {
        /// <summary>
        /// response result data
        /// </summary>
        private EvolveMaterial[] data = new EvolveMaterial[0];

        #region Properties
        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public EvolveMaterial[] Data {
            get { return this.data; }
            set { data = value; }
        }
        #endregion

        #region ToString()
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.ItemEvolveMaterialsResponse"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.ItemEvolveMaterialsResponse"/>.</returns>
        public override string ToString ()
        {
            // An empty array prints as "data=" with nothing after it.
            return string.Format ("[ItemEvolveMaterialsResponse: data={0}]", this.data.ToStrings ().Join (","));
        }
        #endregion

    }
}
