namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 服务端发送给客户端的消息类型
    /// </summary>
    public enum ServerToClientMessageTypes
    {
        /// <summary>
        /// 发送服务端信息
        /// </summary>
        SendServerInfo,
        /// <summary>
        /// 发送被控制类型
        /// </summary>
        SendControlType,
        /// <summary>
        /// 发送心跳信息
        /// </summary>
        SendHeart
        
    }
}
