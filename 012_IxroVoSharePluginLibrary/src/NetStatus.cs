using GalaSoft.MvvmLight.Messaging;
using IxroVo.CoreLibrary.Messages;
using IxroVo.SharePluginLibrary.Datas;

namespace IxroVo.SharePluginLibrary
{
    #region 网络状态枚举
   /// <summary>
   /// Values rise as quality falls, from 0 for best to the highest for disconnected; comparisons on
   /// the numbers follow that order.
   /// </summary>
   public enum NetStatus
    {
        /// <summary>
        /// 网络正常
        /// </summary>
        网络优=0,
        /// <summary>
        /// 网络延迟
        /// </summary>
        网络良,
        /// <summary>
        /// 信号差
        /// </summary>
        网络差,
        /// <summary>
        /// 网络断开
        /// </summary>
        网络断开
    }
    #endregion

}
