/*
 * Fills recordList, which listImage shows, once in the constructor with the .jpg files in the
 * current user's folder under the graffiti board directory. The files are ordered by name, newest
 * first.
 */
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.SharePluginLibrary.Models;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;

namespace IxroVo.GraffitiboardPlugin.Views
{
    /// <summary>
    /// The drawings this board saved for the signed-in teacher, newest first.
    /// </summary>
    public partial class ImageListWindow : Window
    {
        private readonly ObservableCollection<GraffitiRecordModel> recordList = new ObservableCollection<GraffitiRecordModel>();

        public ImageListWindow()
        {
            InitializeComponent();
            listImage.ItemsSource = recordList;
            btnClose.Click += (s, e) => Close();
            LoadRecords();
        }

        /// <summary>
        /// The board saves each page as {GraffitiboardDirectory}\{UserAccount}\yyyyMMddHHmmss.jpg.
        /// </summary>
        private void LoadRecords()
        {
            string dirPath = Path.Combine(ConfigBase.GraffitiboardDirectory, ConfigBase.UserAccount);
            // When the folder is missing, the list stays empty.
            if (!Directory.Exists(dirPath))
            {
                return;
            }
            // The names are fixed-width digit timestamps, so descending name order is also
            // descending time order.
            foreach (FileInfo file in new DirectoryInfo(dirPath).GetFiles("*.jpg").OrderByDescending(f => f.Name))
            {
                // Both paths point at the same jpg. The date comes from the file's creation time,
                // not from its name.
                recordList.Add(new GraffitiRecordModel()
                {
                    RecordImagePath = file.FullName,
                    RecordFilePath = file.FullName,
                    CreateDateTime = file.CreationTime
                });
            }
        }
    }
}
