namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 客户端与服务端之间传输的消息的基类
    /// </summary>
    public class TransferMessage
    {
    }
}
