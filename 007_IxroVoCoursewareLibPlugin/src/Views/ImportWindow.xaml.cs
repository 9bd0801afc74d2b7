using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using ICSharpCode.SharpZipLib.Zip;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;

namespace IxroVo.CoursewareLibPlugin.Views
{
    /// <summary>
    /// ImportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ImportWindow
    {
        private string seriesId = "0";
        private string seriesName = "未知系列";
        private IniHelper iniHelper;

        public ImportWindow()
        {
            InitializeComponent(); 
            this.Loaded += new RoutedEventHandler(ImportWindow_Loaded);
        }

        private void ImportWindow_Loaded(object sender, RoutedEventArgs e)
        {
            BlurEffect winEffec = new BlurEffect();
            winEffec.Radius = 6;
            winEffec.KernelType = KernelType.Gaussian;
            //系统模糊处理
            this.Owner.Effect = winEffec;

            iniHelper = new IniHelper(ConfigBase.AppUserInfoIniFilePath);
        }

        private void IxroVoButton_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
        //选择url
        private void btnBrowser_Click(object sender, RoutedEventArgs e)
        {
            var openFile = new Microsoft.Win32.OpenFileDialog();

            openFile.Filter = "离线包(*.zip)|*.zip";
            if (openFile.ShowDialog().Value)
            {
                txtPath.Text = openFile.FileName;
                //取出离线包中的系列信息
                GetSeriesName(openFile.FileName);
                //判断是否已经存在
                var data = iniHelper.ReadString("课件系列", "CoursewareSeries", "");
                var dicSeries = data.ToObject<Dictionary<string, string>>();
                if ((dicSeries != null) && dicSeries.ContainsKey(seriesId))
                {
                    //已经导入过这一系列，并问是否覆盖
                    if (IxroVoMessageBox.Show(Application.Current.Resources["SeriesExsited"].ToString() + "？", "", IxroVoMessageBoxButton.YesNo, IxroVoMessageBoxImage.Warning) == IxroVoMessageBoxResult.Yes)
                    {
                        //导入覆盖
                        Importing(openFile.FileName);
                    }
                }
                else
                {
                    //正在导入
                    Importing(openFile.FileName);
                }

            }
        }

        private void CloseWindow()
        {
            this.Owner.Effect = null;
            this.Close();
        }

        //获取系列编号和名称
        private void GetSeriesName(string iFilePath)
        {
            try
            {
                using (ZipFile zFile = new ZipFile(iFilePath))
                {
                    if (string.IsNullOrWhiteSpace(zFile.ZipFileComment))
                    {
                        return;
                    }

                    seriesId = zFile.ZipFileComment;
                    seriesName = Path.GetFileNameWithoutExtension(iFilePath);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(this.GetType(), ex);
            }
        }
        //导入离线包
        private void Importing(string iFilePath)
        {
            gridStepOne.Visibility = Visibility.Collapsed;
            gridStepTwo.Visibility = Visibility.Visible;
            new Thread(() =>
                           {
                               try
                               {
                                   //开始删除
                                   Dispatcher.BeginInvoke(new Action(() =>
                                   {
                                       txtState.Text = "正在删除旧文件";
                                   }));
                                   //删除旧文件
                                   string courseDir = string.Concat(ConfigBase.OfflineCoursewareDirectory, seriesId);
                                   if (Directory.Exists(courseDir))
                                   {
                                       DeleteAllFiles(courseDir);
                                   }
                                   //开始导入
                                   Dispatcher.BeginInvoke(new Action(() =>
                                                                         {
                                                                             txtState.Text = Application.Current.Resources["Importing"].ToString();
                                                                         }));
                                   //遍历所有的文件和目录
                                   using (ZipFile file = new ZipFile(iFilePath))
                                   {
                                       double count = file.Count;
                                       Dispatcher.BeginInvoke(new Action(() =>
                                                                             {
                                                                                 progress.Maximum = count;
                                                                             }));
                                   }

                                   using (ZipInputStream s = new ZipInputStream(File.OpenRead(iFilePath)))
                                   {

                                       ZipEntry theEntry;

                                       int i = 0;
                                       while ((theEntry = s.GetNextEntry()) != null)
                                       {
                                           //此处忽略了压缩包文件中的根目录（即文件或文件夹都在课程编号文件夹下）
                                           string strEntry = Path.Combine(courseDir, theEntry.Name.Substring(theEntry.Name.IndexOf("/") + 1));
                                           if (!IsInsideDirectory(courseDir, strEntry))
                                           {
                                               i++;
                                               continue;
                                           }
                                           string strDir = strEntry.Substring(0, strEntry.LastIndexOf("/"));
                                           if (!Directory.Exists(strDir))
                                           {
                                               Directory.CreateDirectory(strDir);
                                           }

                                           Dispatcher.BeginInvoke(new Action(() =>
                                                                                 {
                                                                                     progress.Value = (double)i;
                                                                                     txtFileName.Text = theEntry.Name;
                                                                                 }));

                                           if (strEntry != string.Empty)
                                           {
                                               //用写入文件流写入当前被解压的文件流
                                               using (FileStream streamWriter = File.Create(strEntry))
                                               {
                                                   int size = 4096;
                                                   byte[] buffer = new byte[size];
                                                   while (true)
                                                   {
                                                       size = s.Read(buffer, 0, buffer.Length);
                                                       if (size > 0)
                                                       {
                                                           streamWriter.Write(buffer, 0, size);
                                                       }
                                                       else
                                                       {
                                                           break;
                                                       }
                                                   }
                                                   streamWriter.Close();
                                               }
                                           }
                                           i++;
                                       }
                                   }
                                   //将音频文件单独复制到缓存文件夹
                                   //获取'Cache'下的所有文件名
                                   var cacheDir = Path.Combine(courseDir, "Cache");
                                   var arrFiles = Directory.GetFiles(cacheDir);
                                   foreach (var item in arrFiles)
                                   {
                                       Dispatcher.BeginInvoke(new Action(() =>
                                       {
                                           txtState.Text = Application.Current.Resources["CopyResourceing"].ToString();
                                           txtFileName.Text = Path.GetFileName(item);
                                       }));
                                       string fileName = string.Concat(ConfigBase.AppCacheDirectory, Path.GetFileName(item));
                                       if (!Directory.Exists(ConfigBase.AppCacheDirectory))
                                       {
                                           Directory.CreateDirectory(ConfigBase.AppCacheDirectory);
                                       }
                                       //复制文件
                                       if (File.Exists(fileName))
                                       {
                                           File.Delete(fileName);
                                       }
                                       if (File.Exists(item))
                                       {
                                           File.Copy(item, fileName, true);
                                       }
                                   }
                                   //记录到配置文件中
                                   var data = iniHelper.ReadString("课件系列", "CoursewareSeries", "");
                                   Dictionary<string, string> dicSeries = null;
                                   if (string.IsNullOrWhiteSpace(data))
                                   {
                                       dicSeries = new Dictionary<string, string>();
                                       dicSeries.Add(seriesId, seriesName);
                                   }
                                   else
                                   {
                                       dicSeries = data.ToObject < Dictionary<string, string>>();
                                       //若已经含有此同名的课件
                                       if (dicSeries.ContainsKey(seriesId))
                                       {
                                           dicSeries[seriesId] = seriesName;
                                       }
                                       else
                                       {
                                           dicSeries.Add(seriesId, seriesName);
                                       }
                                   } //保存
                                   if (dicSeries != null)
                                   {
                                       iniHelper.WriteString("课件系列", "CoursewareSeries", dicSeries.ToJson());
                                   }
                                  
                                   Dispatcher.BeginInvoke(new Action(() =>
                                       {
                                           CloseWindow();
                                       }));
                               }
                               catch (Exception ex)
                               {
                                   Dispatcher.BeginInvoke(new Action(() =>
                                       {
                                           IxroVoMessageBox.Show(Application.Current.Resources["ImportFail"].ToString());
                                           CloseWindow();
                                       }));
                                   LogHelper.Error(typeof(ImportWindow), ex);
                               }
                           }) { IsBackground = true }.Start();
        }
        //判断路径是否位于指定目录之内
        private static bool IsInsideDirectory(string iBaseDir, string iPath)
        {
            string baseFull = Path.GetFullPath(iBaseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string full = Path.GetFullPath(iPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return string.Equals(full, baseFull, StringComparison.OrdinalIgnoreCase)
                   || full.StartsWith(baseFull + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }
        //递归删除
        private void DeleteAllFiles(string iDirPath)
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(iDirPath);
                FileSystemInfo[] arrFile = dir.GetFileSystemInfos();
                //首先删除其中的所有文件
                if (arrFile.Length > 0)
                {
                    FileInfo[] files = dir.GetFiles();
                    if (files.Length > 0)
                    {
                        foreach (FileInfo item in files)
                        {
                            item.Delete();
                        }
                    }
                    //获取子文件夹
                    DirectoryInfo[] subdirs = dir.GetDirectories();
                    if (subdirs.Length > 0)
                    {
                        foreach (var subdir in subdirs)
                        {
                            DeleteAllFiles(subdir.FullName);
                        }
                    }
                }
                dir.Delete(true);
            }
            catch (Exception ex)
            {
                LogHelper.Error(this.GetType(), ex);
            }
        }
    }
}
