/*
 * Registers a callback for LibUsbDotNet device-change notifications and reports success as a
 * boolean, logging any failure.
 */
using System;
using System.Management;
using LibUsbDotNet.DeviceNotify;
using LibUsbDotNet.Main;

namespace IxroVo.CoreLibrary.PublicLib
{ 
    /// <summary>
    /// USB帮助类。
    /// </summary>
    public class UsbHelper
    {
        private IDeviceNotifier devNotifier; // 设备通知  
        /// <summary>
        /// 添加USB监听。
        /// </summary>
        /// <param name="usbInsertHandler">指定U盘插入的事件处理方法。</param>
        public bool AddUSBEventWatcher(EventHandler<DeviceNotifyEventArgs> usbInsertHandler)
        {
            try
            {
                // A null handler registers nothing yet still returns true; each call with a
                // handler replaces devNotifier with a newly opened notifier.
                if (usbInsertHandler != null)
                {
                    devNotifier = DeviceNotifier.OpenDeviceNotifier();
                    devNotifier.OnDeviceNotify += new EventHandler<DeviceNotifyEventArgs>(usbInsertHandler);
                }

                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return false;
            }
        }
    }
}
