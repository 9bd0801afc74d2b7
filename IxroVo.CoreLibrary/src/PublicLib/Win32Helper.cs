using System;
using System.Runtime.InteropServices;

namespace IxroVo.CoreLibrary.PublicLib
{
    /// <summary>
    /// WIN32帮助类
    /// </summary>
    public class Win32Helper
    {
        /// <summary>
        /// 复制数据常量
        /// </summary>
        public const int WM_COPYDATA = 0x004A;
        /// <summary>
        /// 复制的数据块
        /// </summary>
        public struct CopyDataStruct
        {
            /// <summary>
            /// 使用指针或指针引用传递数据时需要用到dwData
            /// </summary>
            public IntPtr dwData;
            /// <summary>
            /// 要操作的数据在内存中的实际大小
            /// </summary>
            public int cbData;
            /// <summary>
            /// 要操作的数据
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
        
    }
}
