/*
 * Makes a borderless WPF window maximize to exactly the monitor it is on. Once the window has a
 * native handle, a message hook rewrites the WM_GETMINMAXINFO reply. The maximized size is set to
 * the full bounds of the nearest monitor, placed at that monitor's origin.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace IxroVo.CoreLibrary.PublicLib
{
    /// <summary>
    /// 全屏帮助类
    /// </summary>
    public static class FullScreenHelper
    {
        private const int WM_GETMINMAXINFO = 0x0024;
        private const int MONITOR_DEFAULTTONEAREST = 0x00000002;

        /// <summary>
        /// These structs follow the Win32 field order exactly because they are marshalled to and
        /// from native memory.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT { public int X; public int Y; }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT { public int Left; public int Top; public int Right; public int Bottom; }

        [StructLayout(LayoutKind.Sequential)]
        private struct MINMAXINFO { public POINT Reserved; public POINT MaxSize; public POINT MaxPosition; public POINT MinTrackSize; public POINT MaxTrackSize; }

        [StructLayout(LayoutKind.Sequential)]
        private struct MONITORINFO { public int Size; public RECT Monitor; public RECT WorkArea; public int Flags; }

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, int flags);

        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(IntPtr monitor, ref MONITORINFO info);

        /// <summary>
        /// 修复无边框窗体最大化时的大小：最大化后正好铺满窗体所在的整个屏幕，不超出屏幕边缘
        /// </summary>
        /// <param name="window">窗体（在显示前调用）</param>
        public static void RepairWpfWindowFullScreenBehavior(Window window)
        {
            // The hook needs an HWND, which exists only from SourceInitialized on, so this method
            // must be called before the window is shown.
            window.SourceInitialized += (sender, e) =>
            {
                HwndSource.FromHwnd(new WindowInteropHelper(window).Handle).AddHook(WindowProc);
            };
        }

        private static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_GETMINMAXINFO)
            {
                // GetMonitorInfo requires Size to hold the struct size before the call.
                MONITORINFO info = new MONITORINFO { Size = Marshal.SizeOf(typeof(MONITORINFO)) };
                if (GetMonitorInfo(MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST), ref info))
                {
                    MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
                    // Positions are relative to the monitor's own top-left corner.
                    mmi.MaxPosition.X = 0;
                    mmi.MaxPosition.Y = 0;
                    // Uses the full monitor rectangle, not WorkArea, so a maximized window also
                    // covers the taskbar. For example, a monitor from Left 1920 to Right 3840
                    // gives a width of 1920.
                    mmi.MaxSize.X = info.Monitor.Right - info.Monitor.Left;
                    mmi.MaxSize.Y = info.Monitor.Bottom - info.Monitor.Top;
                    Marshal.StructureToPtr(mmi, lParam, true);
                }
            }
            // handled is left false, so WPF and the default window procedure still process every
            // message, including this one.
            return IntPtr.Zero;
        }
    }
}
