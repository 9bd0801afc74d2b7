using GalaSoft.MvvmLight.Messaging;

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
        网络断开,
        Good = 网络优,
        Well = 网络良,
        Bad = 网络差,
        Offline = 网络断开
    }
    #endregion

}
