namespace UnityCommon
{
    /// <summary>
    /// The device's client id: generated once, then kept in ClientInfo.ClientId.
    /// </summary>
    public static class ClientID
    {
        public static string GetUUID()
        {
            if (string.IsNullOrEmpty(ClientInfo.ClientId.Value))
            {
                ClientInfo.ClientId.Value = global::System.Guid.NewGuid().ToString();
            }
            return ClientInfo.ClientId.Value;
        }

        public static void Reset()
        {
            ClientInfo.ClientId.Delete();
        }
    }
}
