/*
 * Holds one file that belongs to a shared resource: its name, path, image path, video path and
 * video thumbnail. Every property except Id raises PropertyChanged through the MvvmLight
 * ViewModelBase base class, so views bound to them refresh on assignment, but a later change to Id
 * is not seen by bindings.
 */
using GalaSoft.MvvmLight;

namespace IxroVo.ResourceCenterPlugin.Models
{
    public class ResFileModel : ViewModelBase
    {
        private string id;

        /// <summary>
        /// 取得或设置 文件名
        /// </summary>
        private string fileName;
        public string FileName
        {
            get { return fileName; }
            // Each setter raises the event on every assignment, even when the value is unchanged.
            // It names the property by string literal, so renaming a property means updating that
            // string as well.
            set { fileName = value; RaisePropertyChanged("FileName"); }
        }
        /// <summary>
        /// 取得或设置 文件路径
        /// </summary>
        private string filePath;
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; RaisePropertyChanged("FilePath"); }
        }
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        /// <summary>
        /// 取得或设置 图像路径
        /// </summary>
        private string imagePath;
        public string ImagePath
        {
            get { return imagePath; }
            set { imagePath = value; RaisePropertyChanged("ImagePath"); }
        }
        /// <summary>
        /// 取得或设置 视频文件路径
        /// </summary>
        private string mp4Path;
        public string Mp4Path
        {
            get { return mp4Path; }
            set { mp4Path = value; RaisePropertyChanged("Mp4Path"); }
        }
        /// <summary>
        /// 取得或设置 视频缩略图
        /// </summary>
        private string thumbnail;
        public string Thumbnail
        {
            get { return thumbnail; }
            set { thumbnail = value; RaisePropertyChanged("Thumbnail"); }
        }
    }
}
