using log4net;
using System;

namespace IxroVo.CoreLibrary.PublicLib
{
    /// <summary>
    /// 日志帮助类，通过log4net写日志（由App.OnStartup配置）
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// 记录错误
        /// </summary>
        /// <param name="ex">异常</param>
        public static void Error(Exception ex)
        {
            Error(typeof(LogHelper), ex);
        }

        /// <summary>
        /// 记录错误
        /// </summary>
        /// <param name="type">产生错误的类型</param>
        /// <param name="ex">异常</param>
        public static void Error(Type type, Exception ex)
        {
            LogManager.GetLogger(type).Error(ex.Message, ex);
        }

        /// <summary>
        /// 记录错误
        /// </summary>
        /// <param name="type">产生错误的类型</param>
        /// <param name="message">错误信息</param>
        public static void Error(Type type, object message)
        {
            LogManager.GetLogger(type).Error(message);
        }
    }
}
