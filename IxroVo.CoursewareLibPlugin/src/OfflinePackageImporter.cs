/*
 * Imports an offline courseware package from a zip file. GetSeriesName should run first: it takes
 * the series id from the zip comment and the series name from the file name. IsSeriesExsited and
 * Importing both use those values, falling back to "0" and the default name otherwise. Importing
 * clears the series folder, unpacks every entry under it with the top-level folder dropped, and
 * copies the files of its Cache subfolder into the application cache. It then records the id and
 * name as a JSON dictionary in the INI file, reporting progress through a callback at each stage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;

namespace IxroVo.CoursewareLibPlugin
{
    /// <summary>
    /// 离线包导入的步骤
    /// </summary>
    public enum ImportSteps
    {
        /// <summary>
        /// 正在删除旧文件
        /// </summary>
        Deleting,
        /// <summary>
        /// 正在导入（解压一个文件）
        /// </summary>
        Importing,
        /// <summary>
        /// 正在复制资源
        /// </summary>
        CopyResourceing
    }

    /// <summary>
    /// 离线课件包（zip）的导入，ImportWindow在后台线程中调用。
    /// 压缩包的注释是系列编号，文件名是系列名称；包解压到 OfflineCoursewareDirectory\系列编号，
    /// Cache下的文件复制到 AppCacheDirectory，系列记入ini的[课件系列] CoursewareSeries（Json字典：编号->名称）。
    /// </summary>
    public class OfflinePackageImporter
    {
        /// <summary>
        /// These defaults stay in use when GetSeriesName was not called, found no comment, or
        /// failed to open the zip.
        /// </summary>
        private string seriesId = "0";
        private string seriesName = "未知系列";
        private IniHelper iniHelper;

        /// <param name="iIniFilePath">记录已导入系列的ini文件</param>
        public OfflinePackageImporter(string iIniFilePath)
        {
            iniHelper = new IniHelper(iIniFilePath);
        }

        /// <summary>
        /// 系列编号（压缩包注释）
        /// </summary>
        public string SeriesId
        {
            get { return seriesId; }
        }

        /// <summary>
        /// 系列名称（压缩包文件名）
        /// </summary>
        public string SeriesName
        {
            get { return seriesName; }
        }

        //获取系列编号和名称
        public void GetSeriesName(string iFilePath)
        {
            try
            {
                using (ZipFile zFile = new ZipFile(iFilePath))
                {
                    // A blank comment returns early and leaves both the id and the name at their
                    // previous values.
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
                // Read failures are only logged, so callers see no exception and keep the earlier
                // id and name.
                LogHelper.Error(this.GetType(), ex);
            }
        }

        /// <summary>
        /// 是否已经导入过这一系列
        /// </summary>
        public bool IsSeriesExsited()
        {
            var data = iniHelper.ReadString("课件系列", "CoursewareSeries", "");
            var dicSeries = data.ToObject<Dictionary<string, string>>();
            // An empty INI entry deserializes to null and counts as not imported.
            return (dicSeries != null) && dicSeries.ContainsKey(seriesId);
        }

        /// <summary>
        /// 导入离线包，出错时抛出异常
        /// </summary>
        /// <param name="iFilePath">离线包路径</param>
        /// <param name="iProgress">进度：步骤、文件名、序号、文件总数</param>
        public void Importing(string iFilePath, Action<ImportSteps, string, int, int> iProgress)
        {
            //开始删除
            iProgress(ImportSteps.Deleting, string.Empty, 0, 0);
            //删除旧文件
            string courseDir = string.Concat(ConfigBase.OfflineCoursewareDirectory, seriesId);
            // The directory setting and the series id are joined without inserting a separator. An
            // existing folder is removed fully, so files from an earlier import do not survive.
            if (Directory.Exists(courseDir))
            {
                DeleteAllFiles(courseDir);
            }
            //遍历所有的文件和目录
            int count;
            using (ZipFile file = new ZipFile(iFilePath))
            {
                // The entry count comes from the zip's directory, while extraction below streams
                // entries in file order. The count is used only as the progress total.
                count = (int)file.Count;
            }
            //开始导入
            iProgress(ImportSteps.Importing, string.Empty, 0, count);

            using (ZipInputStream s = new ZipInputStream(File.OpenRead(iFilePath)))
            {

                ZipEntry theEntry;

                int i = 0;
                // Example: "Pkg/Audio/a.mp3" becomes courseDir\Audio\a.mp3. A name without "/"
                // keeps its whole name, and the entry "Pkg/" maps to courseDir itself.
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    //此处忽略了压缩包文件中的根目录（即文件或文件夹都在课程编号文件夹下）
                    string strEntry = Path.Combine(courseDir, theEntry.Name.Substring(theEntry.Name.IndexOf("/") + 1));
                    // Names such as "Pkg/../../x" would resolve outside the series folder. Those
                    // entries are skipped but still advance the progress index.
                    if (!IsInsideDirectory(courseDir, strEntry))
                    {
                        i++;
                        continue;
                    }
                    //目录项本身就是目录；根目录下的文件路径里没有"/"，其目录取自完整路径
                    string strDir = theEntry.IsDirectory ? strEntry : Path.GetDirectoryName(strEntry);
                    if (!Directory.Exists(strDir))
                    {
                        Directory.CreateDirectory(strDir);
                    }

                    iProgress(ImportSteps.Importing, theEntry.Name, i, count);

                    // Directory entries only create their folder. Files are written in 4096-byte
                    // chunks until Read returns 0, which marks the end of the current entry.
                    if (strEntry != string.Empty && theEntry.IsFile)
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
            // Directory.GetFiles throws when the package has no Cache folder, so such a package
            // ends the import with an exception after extraction.
            var arrFiles = Directory.GetFiles(cacheDir);
            foreach (var item in arrFiles)
            {
                iProgress(ImportSteps.CopyResourceing, Path.GetFileName(item), 0, 0);
                string fileName = string.Concat(ConfigBase.AppCacheDirectory, Path.GetFileName(item));
                if (!Directory.Exists(ConfigBase.AppCacheDirectory))
                {
                    Directory.CreateDirectory(ConfigBase.AppCacheDirectory);
                }
                //复制文件
                if (File.Exists(fileName))
                {
                    // An existing cache file with the same name is deleted first, so the packaged
                    // copy replaces it.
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
            // The entry maps series id to name. Re-importing a series overwrites its name instead
            // of adding a second key.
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
        }
        //判断路径是否位于指定目录之内
        private static bool IsInsideDirectory(string iBaseDir, string iPath)
        {
            // Both paths are normalized and stripped of trailing separators. Appending a separator
            // before the prefix test keeps "C:\Off\123" from counting as inside "C:\Off\12".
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
                // After the files and subfolders are emptied, Delete(true) removes the folder
                // itself. Any failure is only logged, so Importing continues with whatever
                // remains.
                dir.Delete(true);
            }
            catch (Exception ex)
            {
                LogHelper.Error(this.GetType(), ex);
            }
        }
    }
}
