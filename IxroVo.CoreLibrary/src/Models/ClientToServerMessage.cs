/*
 * Message sent from client to server. It reuses TransferMessage and adds only MessageType, whose
 * ClientToServerMessageTypes value tells the receiver what kind of message this is.
 */
namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 表示客户端发送给服务端的消息
    /// </summary>
    public class ClientToServerMessage : TransferMessage
    {
        /// <summary>
        /// 获取或设置客户端发送的消息类型
        /// </summary>
        private ClientToServerMessageTypes messageType;

        /// <summary>
        /// 获取或设置客户端发送的消息类型
        /// </summary>
        public ClientToServerMessageTypes MessageType
        {
            get { return messageType; }
            set { messageType = value; }
        }
    }
}
