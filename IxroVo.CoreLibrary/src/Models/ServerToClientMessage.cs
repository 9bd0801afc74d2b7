/*
 * Message sent from server to client, the counterpart of ClientToServerMessage. It reuses
 * TransferMessage and adds only MessageType, a ServerToClientMessageTypes value naming the message
 * kind.
 */
namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 表示服务端发送给客户端的消息
    /// </summary>
    public class ServerToClientMessage : TransferMessage
    {
        /// <summary>
        /// 获取或设置服务端消息类型
        /// </summary>
        private ServerToClientMessageTypes messageType;

        /// <summary>
        /// 获取或设置服务端消息类型
        /// </summary>
        public ServerToClientMessageTypes MessageType
        {
            get { return messageType; }
            set { messageType = value; }
        }
    }
}
