/*
 * Base for every outgoing API request: the constructor stamps the app version, the device UUID run
 * through RSA.encrypt, both master data versions and the OS type.
 */
using Belrador.System.Crypt;

namespace Belrador.System.API.Internal
{
    public abstract class APIRequest
    {
        public string client_version;
        public byte[] client_id;
        public string master_version;
        public string period_master_version;
        public int os_type = (int)ClientInfo.DeviceType;

        public APIRequest()
        {
            this.client_version = Gamemain.Instance.DeviceContext.AppVersion;
            var strUUId = UnityCommon.ClientID.GetUUID();
            this.client_id = RSA.encrypt(strUUId);
            this.master_version = ClientInfo.MasterVersion.Value;
            this.period_master_version = ClientInfo.PeriodMasterVersion.Value;
        }
        
        /// <summary>
        /// Subclasses read their arguments by position and cast them, so callers must match the
        /// order and types each subclass expects.
        /// </summary>
        public abstract void SetParam(params object[] requestParams);

    }
}
