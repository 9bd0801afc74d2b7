namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 客户端发送给服务端的消息类型
    /// </summary>
    public enum ClientToServerMessageTypes
    {
        /// <summary>
        /// 发送客户端信息
        /// </summary>
        SendClientInfo,
        /// <summary>
        /// 发送文件
        /// </summary>
        SendFile,
        /// <summary>
        /// 发送开始监控信号
        /// </summary>
        StartScreen,
        /// <summary>
        /// 发送结束监控信号
        /// </summary>
        EndScreen,

        /// <summary>
        /// 发送远程控制命令
        /// </summary>
        RemoteControl
    }
}
