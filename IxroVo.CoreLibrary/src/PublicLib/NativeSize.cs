/*
 * Holds a width and a height that can only be set; the struct exposes no way to read them back.
 */
namespace IxroVo.CoreLibrary.PublicLib
{
    internal struct NativeSize
    {
        private int width;
        private int height;

        public int Width
        {
            set
            {
                this.width = value;
            }
        }

        public int Height
        {
            set
            {
                this.height = value;
            }
        }
    }
}
