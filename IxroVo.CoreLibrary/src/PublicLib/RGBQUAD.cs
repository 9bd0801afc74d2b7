/*
 * Four-byte palette colour whose field order sets its memory layout: blue, green, red, then
 * reserved.
 */
using System.Windows.Controls;
using System.Windows;
using System.Drawing.Imaging;

namespace IxroVo.CoreLibrary.PublicLib
{
	/// <summary>
    /// 位图调色板颜色结构
	/// </summary>
    public struct RGBQUAD
    {
        public byte rgbBlue;
        public byte rgbGreen;
        public byte rgbRed;
        public byte rgbReserved;
    }
}
