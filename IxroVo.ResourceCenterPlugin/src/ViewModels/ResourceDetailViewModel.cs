using IxroVo.CoreLibrary.Models;
using IxroVo.ResourceCenterPlugin.Models;
using IxroVo.ResourceCenterPlugin.Views;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxroVo.ResourceCenterPlugin.ViewModels
{
    /// <summary>
    /// 资源详情ViewModel: ResourceDetailWindow shows the resource's files in UCImageDetail,
    /// UCVideoDetail or UCOtherDetail by its type, one file at a time.
    /// </summary>
    public class ResourceDetailViewModel : ViewModelBase
    {
        private UCVideoPlayer ucVideoPlayer;
        private ResFileModel selectedFile;

        /// <summary>
        /// 所选资源对象
        /// </summary>
        public ResModel SelectedResourceModel { get; set; }

        /// <summary>
        /// The file shown; a video starts playing when it is chosen.
        /// </summary>
        public ResFileModel SelectedFile
        {
            get { return selectedFile; }
            set
            {
                selectedFile = value;
                RaisePropertyChanged("SelectedFile");
                if (ucVideoPlayer != null && selectedFile != null)
                {
                    ucVideoPlayer.PlayVideo(selectedFile.Mp4Path);
                }
            }
        }

        /// <summary>
        /// 详情窗口加载完成: x is the ResourceDetailWindow; its gridContent gets the detail view.
        /// </summary>
        public ICommand ResourceDetailWindowLoadedCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    ResourceDetailWindow window = (ResourceDetailWindow)x;
                    Grid gridContent = (Grid)window.FindName("gridContent");
                    UserControl detail;
                    // ResourceType is the name of the resource's E_TeacherResource_Type.
                    if (SelectedResourceModel.ResourceType == E_TeacherResource_Type.图片.ToString())
                    {
                        detail = new UCImageDetail();
                    }
                    else if (SelectedResourceModel.ResourceType == E_TeacherResource_Type.视频.ToString())
                    {
                        detail = new UCVideoDetail();
                        ucVideoPlayer = new UCVideoPlayer();
                        ((ContentControl)detail.FindName("contentControl")).Content = ucVideoPlayer;
                    }
                    else
                    {
                        detail = new UCOtherDetail();
                    }
                    gridContent.Children.Add(detail);
                    if (SelectedResourceModel.ResourceFileList != null)
                    {
                        SelectedFile = SelectedResourceModel.ResourceFileList.FirstOrDefault();
                    }
                });
            }
        }
    }
}
