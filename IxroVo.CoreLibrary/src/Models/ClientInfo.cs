namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 表示客户端的相关信息，用于发送其信息给服务端
    /// </summary>
    public class ClientInfo
    {
        /// <summary>
        /// 获取或设置客户端类型
        /// </summary>
        private int clientType;

        /// <summary>
        /// 获取或设置客户端类型
        /// </summary>
        public int ClientType
        {
            // Client kind as a raw int.
            get { return clientType; }
            // Stored without a check.
            set { clientType = value; }
        }

        /// <summary>
        /// 获取或设置客户端名称
        /// </summary>
        private string clientName;

        /// <summary>
        /// 获取或设置客户端名称
        /// </summary>
        public string ClientName
        {
            // Client display name.
            get { return clientName; }
            // Stored as given; null is allowed.
            set { clientName = value; }
        }
    }
}
