/*
 * Lists the offline courseware series recorded in the user ini file and the courseware cached
 * under each series. LoadSeries fills the series list and selects the first entry, which raises
 * SelectionChanged to fill the courseware list from that series' CacheData folder. The attend
 * button opens the selected courseware in its own window, and the import button shows a modal
 * import dialog, then rereads the series. Errors while reading are logged, and the lists keep
 * whatever was read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CoursewareLibPlugin.Views;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.Views;

namespace ClassPlat.Views
{
    /// <summary>
    /// 离线课件：列出导入到离线课件目录的课件系列和课件，打开离线上课，导入离线课件包
    /// </summary>
    public partial class UCOfflineCourseware : UserControl
    {
        public UCOfflineCourseware()
        {
            InitializeComponent();
        }

        private void UCOfflineCourseware_Loaded(object sender, RoutedEventArgs e)
        {
            LoadSeries();
        }

        /// <summary>
        /// 读取已导入的课件系列（导入时记录在ini文件的[课件系列]中）
        /// </summary>
        private void LoadSeries()
        {
            try
            {
                IniHelper iniHelper = new IniHelper(ConfigBase.AppUserInfoIniFilePath);
                string data = iniHelper.ReadString("课件系列", "CoursewareSeries", string.Empty);
                // An empty or missing value gives an empty dictionary of series id to display
                // text, so the list shows nothing.
                Dictionary<string, string> dicSeries = string.IsNullOrWhiteSpace(data) ? new Dictionary<string, string>() : data.ToObject<Dictionary<string, string>>();
                // Items are KeyValuePairs; later handlers cast SelectedItem back and use Key as
                // the series id.
                lbSeries.ItemsSource = dicSeries.ToList();
                if (lbSeries.Items.Count > 0)
                {
                    // Selecting the first series raises lbSeries_SelectionChanged, which loads its
                    // courseware; with no series the courseware list stays as it was.
                    lbSeries.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(this.GetType(), ex);
            }
        }

        /// <summary>
        /// 读取所选系列的课件：OfflineCoursewareDirectory\系列Id\CacheData\课件Id.data
        /// </summary>
        private void lbSeries_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<CourseModel> coursewareList = new List<CourseModel>();
            try
            {
                if (lbSeries.SelectedItem != null)
                {
                    string seriesId = ((KeyValuePair<string, string>)lbSeries.SelectedItem).Key;
                    // The format joins the base directory and the id directly, so the base must
                    // end with a separator: "...\Offline\" and "s1" give
                    // "...\Offline\s1\CacheData".
                    string directory = string.Format(@"{0}{1}\CacheData", ConfigBase.OfflineCoursewareDirectory, seriesId);
                    if (Directory.Exists(directory))
                    {
                        foreach (string file in Directory.GetFiles(directory, "*.data"))
                        {
                            string json = File.ReadAllText(file);
                            // When IsEncrypt is set, the cache files hold encrypted JSON that must
                            // be decrypted before parsing.
                            if (ConfigBase.IsEncrypt)
                            {
                                json = DESEncryptHelper.Decrypt(json);
                            }
                            CourseModel model = json.ToObject<CourseModel>();
                            // Files that parse to null are skipped; an exception on one file stops
                            // the loop, keeping the models read before it.
                            if (model != null)
                            {
                                coursewareList.Add(model);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(this.GetType(), ex);
            }
            // Assigned outside the try, so the list is always replaced, and is left empty when
            // nothing is selected or the folder is missing.
            lbCourseware.ItemsSource = coursewareList;
        }

        /// <summary>
        /// 用所选课件离线上课
        /// </summary>
        private void btnAttendClass_Click(object sender, RoutedEventArgs e)
        {
            CourseModel model = lbCourseware.SelectedItem as CourseModel;
            if (model != null && lbSeries.SelectedItem != null)
            {
                // Both a courseware and a series must be selected; the series Key is passed so the
                // window can find that series' files.
                OfflineAttendClassWindow window = new OfflineAttendClassWindow(model, ((KeyValuePair<string, string>)lbSeries.SelectedItem).Key);
                window.Owner = Window.GetWindow(this);
                window.Show();
            }
        }

        /// <summary>
        /// 导入离线课件包，导入后重新读取
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            ImportWindow importWindow = new ImportWindow();
            importWindow.Owner = Window.GetWindow(this);
            importWindow.ShowDialog();
            // ShowDialog blocks until the import window closes, so the reread sees the import; it
            // also moves the selection back to the first series.
            LoadSeries();
        }
    }
}
