using IxroVo.CoreLibrary.CacheLib;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.SharePluginLibrary.Models;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// 上传资源: the teacher picks a resource type and its files, names the resource and may share
    /// it with the school; the group goes to the upload queue, which saves it with AddResource.
    /// </summary>
    public partial class UploadResourceWindow : Window
    {
        /// <summary>
        /// The resource types the upload queue saves, with the files each may hold.
        /// </summary>
        private static readonly Dictionary<UploadGroupTypes, string> typeFilters = new Dictionary<UploadGroupTypes, string>()
        {
            { UploadGroupTypes.文档资源, ConfigBase.DocFilter },
            { UploadGroupTypes.图片资源, ConfigBase.ImageFilter },
            { UploadGroupTypes.视频资源, ConfigBase.VideoFilter },
            { UploadGroupTypes.音频资源, ConfigBase.SoundFilter },
            { UploadGroupTypes.Flash资源, ConfigBase.FlashFilter },
            { UploadGroupTypes.软件资源, ConfigBase.SoftFilter },
            { UploadGroupTypes.其他资源, "*.*|*.*" }
        };

        private readonly ObservableCollection<UploadFileModel> fileList = new ObservableCollection<UploadFileModel>();

        public UploadResourceWindow()
        {
            InitializeComponent();
            cbType.ItemsSource = typeFilters.Keys;
            cbType.SelectedIndex = 0;
            listFile.ItemsSource = fileList;
            // Files chosen for one type may not suit another, so a new type starts a new list.
            cbType.SelectionChanged += (s, e) => fileList.Clear();
            fileList.CollectionChanged += (s, e) => btnUpload.IsEnabled = fileList.Count > 0;
            btnChoose.Click += btnChoose_Click;
            btnUpload.Click += btnUpload_Click;
            btnCancel.Click += (s, e) => Close();
        }

        private void btnChoose_Click(object sender, RoutedEventArgs e)
        {
            UploadGroupTypes type = (UploadGroupTypes)cbType.SelectedItem;
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = typeFilters[type];
            dialog.Multiselect = true;
            if (dialog.ShowDialog(this) == true)
            {
                foreach (string path in dialog.FileNames.Where(p => !fileList.Any(f => f.FilePath == p)))
                {
                    fileList.Add(new UploadFileModel()
                    {
                        FileId = Guid.NewGuid().ToString(),
                        FileName = Path.GetFileName(path),
                        FileUrl = path,
                        FilePath = path,
                        FileCreateDate = new FileInfo(path).CreationTime,
                        IsAddButton = false,
                        // The queue sends video files (2) for transcoding.
                        FileType = type == UploadGroupTypes.视频资源 ? 2 : 1,
                        IsUploadCompleted = false,
                        SaveName = Guid.NewGuid().ToString() + Path.GetExtension(path),
                        SavePath = ConfigBase.SoftConfigInfo.PathTeacherFile
                    });
                }
            }
        }

        /// <summary>
        /// The resource is named after its first file when no name is given. The group is written
        /// to the upload records before it is sent, as every upload of the program is.
        /// </summary>
        private void btnUpload_Click(object sender, RoutedEventArgs e)
        {
            string name = txtName.Text.Trim();
            UploadGroupModel groupModel = new UploadGroupModel()
            {
                GroupId = Guid.NewGuid().ToString(),
                TargetId = string.Empty,
                GroupContent = name.Length > 0 ? name : Path.GetFileNameWithoutExtension(fileList[0].FileName),
                ClassId = ConfigBase.CurrentClass.ClassId,
                TeacherId = ConfigBase.TeacherId,
                // The queue saves this as the resource's IsShare.
                IsAddAutograph = chkShare.IsChecked == true,
                UploadFileList = fileList.ToList(),
                UploadGroupType = (UploadGroupTypes)cbType.SelectedItem,
                UploadedCount = 0,
                UploadTotalCount = fileList.Count,
                UploadGroupStatus = UploadGroupStatus.等待上传,
                UploadGroupLevel = 0
            };
            DataCache.SaveCacheData(ConfigBase.UploadDataDirectory, groupModel.GroupId, JsonHelper.ToJson(groupModel));
            Messenger.Default.Send<UploadGroupModel>(groupModel);
            Close();
        }
    }
}
