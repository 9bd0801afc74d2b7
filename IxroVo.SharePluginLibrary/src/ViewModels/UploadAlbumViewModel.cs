/*
 * Builds an upload of photos or videos for one album of the current class. The window's loaded
 * command keeps the window reference and fetches the class's albums on a background task, then
 * fills AlbumList and picks SelectedAlbum on the UI thread. ChooseFileCommand adds the chosen
 * files to FileList. UploadCommand packs FileList into an UploadGroupModel, saves it under the
 * upload data directory, sends it through the Messenger and closes the window. The loaded command
 * must run first, because the other commands use the window it stores.
 */
using IxroVo.CoreLibrary.CacheLib;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace IxroVo.SharePluginLibrary.ViewModels
{
    /// <summary>
    /// 上传照片/视频: the teacher chooses files and one of the current class's albums; the group
    /// goes to the upload queue as the camera's pictures do, and the queue saves it with AddMood.
    /// </summary>
    public class UploadAlbumViewModel : ViewModelBase
    {
        #region 私有变量
        /// <summary>
        /// Stays null until the loaded command runs. Upload and Cancel call Close on it, and the
        /// file dialog uses it as its owner.
        /// </summary>
        private UploadAlbumWindow uploadAlbumWindow;
        private AlbumModel selectedAlbum;
        #endregion

        #region 公共属性
        /// <summary>
        /// 上传类型：1照片，2视频
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// The album the caller shows, chosen first when the class has it.
        /// </summary>
        public ClassAlbumModel SelectedClassAlbum { get; set; }

        /// <summary>
        /// 当前班级的相册
        /// </summary>
        public ObservableCollection<AlbumModel> AlbumList { get; } = new ObservableCollection<AlbumModel>();

        public AlbumModel SelectedAlbum
        {
            get { return selectedAlbum; }
            set
            {
                selectedAlbum = value;
                // Raising the change lets the album box show the choice that LoadAlbumList makes
                // after the request returns.
                RaisePropertyChanged("SelectedAlbum");
            }
        }

        /// <summary>
        /// 选择的文件
        /// </summary>
        public ObservableCollection<UploadFileModel> FileList { get; } = new ObservableCollection<UploadFileModel>();
        #endregion

        #region 公共命令
        /// <summary>
        /// 窗口加载：加载当前班级的相册
        /// </summary>
        public ICommand UploadAlbumWindowLoadedCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    // The command parameter must be the UploadAlbumWindow, or the cast throws.
                    uploadAlbumWindow = (UploadAlbumWindow)x;
                    LoadAlbumList();
                });
            }
        }

        /// <summary>
        /// 选择文件
        /// </summary>
        public ICommand ChooseFileCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    OpenFileDialog dialog = new OpenFileDialog();
                    // Only Type 2 gives the video filter; any other value is treated as photos,
                    // here and in SavePath below.
                    dialog.Filter = Type == 2 ? ConfigBase.VideoFilter : ConfigBase.ImageFilter;
                    dialog.Multiselect = true;
                    if (dialog.ShowDialog(uploadAlbumWindow) == true)
                    {
                        // Paths already in FileList are skipped, so choosing the same file twice
                        // adds it once.
                        foreach (string path in dialog.FileNames.Where(p => !FileList.Any(f => f.FilePath == p)))
                        {
                            // FileId and SaveName each get their own new GUID. SaveName keeps only
                            // the extension, so "trip.jpg" is saved as "<guid>.jpg".
                            FileList.Add(new UploadFileModel()
                            {
                                FileId = Guid.NewGuid().ToString(),
                                FileName = Path.GetFileName(path),
                                FileUrl = path,
                                FilePath = path,
                                FileCreateDate = new FileInfo(path).CreationTime,
                                IsAddButton = false,
                                FileType = Type,
                                IsUploadCompleted = false,
                                SaveName = Guid.NewGuid().ToString() + Path.GetExtension(path),
                                SavePath = Type == 2 ? ConfigBase.SoftConfigInfo.PathAlbumVideo : ConfigBase.SoftConfigInfo.PathAlbumPhoto
                            });
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 上传：the group is written to the upload records before it is sent, as every upload of
        /// the program is.
        /// </summary>
        public ICommand UploadCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // With no files or no album, the command does nothing and the window stays
                    // open.
                    if (FileList.Count == 0 || SelectedAlbum == null)
                    {
                        return;
                    }
                    // UploadTotalCount matches the file count at this moment. ToList gives the
                    // group its own list, so later changes to FileList do not change the group.
                    UploadGroupModel uploadGroup = new UploadGroupModel()
                    {
                        GroupId = Guid.NewGuid().ToString(),
                        TargetId = SelectedAlbum.AlbumId,
                        GroupContent = string.Empty,
                        ClassId = ConfigBase.CurrentClass.ClassId,
                        TeacherId = ConfigBase.TeacherId,
                        UploadFileList = FileList.ToList(),
                        UploadGroupType = UploadGroupTypes.班级相册,
                        UploadedCount = 0,
                        UploadTotalCount = FileList.Count,
                        UploadGroupStatus = UploadGroupStatus.等待上传,
                        UploadGroupLevel = 0
                    };
                    // The record is keyed by GroupId, which is new for every click.
                    DataCache.SaveCacheData(ConfigBase.UploadDataDirectory, uploadGroup.GroupId, JsonHelper.ToJson(uploadGroup));
                    Messenger.Default.Send<UploadGroupModel>(uploadGroup);
                    uploadAlbumWindow.Close();
                });
            }
        }

        public ICommand CancelCommand
        {
            // Closes without saving or sending anything; the chosen files are dropped along with
            // the window.
            get { return new RelayCommand(() => uploadAlbumWindow.Close()); }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// Chooses the caller's album, else the class's default album (as the camera uploads do),
        /// else the first.
        /// </summary>
        private void LoadAlbumList()
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("classId", ConfigBase.CurrentClass.ClassId);
            // The API call runs on a worker thread. The continuation uses the context captured
            // here, so the command must run on the UI thread for AlbumList to be updated there.
            Task.Factory.StartNew(() => APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetClassAlbumList, param)).ContinueWith((t) =>
            {
                // On failure the user sees a message, and AlbumList and SelectedAlbum keep their
                // earlier values.
                if (t.Result == null)
                {
                    IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    return;
                }
                // Clearing first makes a repeated load replace the list instead of appending to
                // it.
                AlbumList.Clear();
                foreach (AlbumModel album in JsonHelper.ToObject<List<AlbumModel>>(t.Result.ToString()))
                {
                    AlbumList.Add(album);
                }
                // When SelectedClassAlbum is null, the first test never matches. Next comes an
                // album with IsManage 0 named "默认相册", then the first album. An empty list leaves
                // SelectedAlbum null, and uploading then does nothing.
                SelectedAlbum = AlbumList.FirstOrDefault(a => SelectedClassAlbum != null && a.AlbumId == SelectedClassAlbum.AlbumId)
                    ?? AlbumList.FirstOrDefault(a => a.IsManage == 0 && a.AlbumName == "默认相册")
                    ?? AlbumList.FirstOrDefault();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        #endregion
    }
}
