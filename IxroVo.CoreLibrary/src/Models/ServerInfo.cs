namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 表示服务端启动时相关的基本信息，用于从服务端返回给客户端
    /// </summary>
    public class ServerInfo
    {
        /// <summary>
        /// 获取或设置服务端的连接状态
        /// </summary>
        private int connectState;

        /// <summary>
        /// 获取或设置服务端的连接状态
        /// </summary>
        public int ConnectState
        {
            // Connection state as a raw int.
            get { return connectState; }
            // Any value is accepted without a check.
            set { connectState = value; }
        }

        /// <summary>
        /// 获取或设置服务端的名称
        /// </summary>
        private string serverName;

        /// <summary>
        /// 获取或设置服务端的名称
        /// </summary>
        public string ServerName
        {
            // Server display name.
            get { return serverName; }
            // Stored as given; null is allowed.
            set { serverName = value; }
        }
    }
}
