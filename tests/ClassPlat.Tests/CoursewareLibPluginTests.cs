/*
 * Tests OfflinePackageImporter on zip packages that are built with SharpZipLib inside a temporary
 * root for each test. The constructor points ConfigBase's offline-courseware and app-cache folders
 * into that root, and Dispose deletes it; xUnit makes a new instance for each test, so every test
 * gets its own root. Each import runs GetSeriesName and then Importing on a fresh importer. The
 * tests then check the files left under the root and the series map that the importer records in
 * UserInfo.ini.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CoursewareLibPlugin;
using Xunit;

namespace ClassPlat.Tests
{
    /// <summary>
    /// The import of an offline courseware package that ImportWindow runs on its worker thread.
    /// </summary>
    public class OfflinePackageImporterTests : System.IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string iniPath;

        public OfflinePackageImporterTests()
        {
            Directory.CreateDirectory(root);
            iniPath = Path.Combine(root, "UserInfo.ini");
            // Both folders are set with a trailing "/", while other paths come from Path.Combine.
            // FilesUnderRoot turns backslashes into "/" so the comparisons don't depend on the
            // separator.
            ConfigBase.OfflineCoursewareDirectory = Path.Combine(root, "Offline") + "/";
            ConfigBase.AppCacheDirectory = Path.Combine(root, "AppCache") + "/";
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        // A package as the server exports it: one top folder, the series id as the zip comment.
        // An entry that climbs out of the series folder would land in root, where FilesUnderRoot sees it.
        private string MakePackage(string fileName, string comment, params string[] entries)
        {
            string path = Path.Combine(root, fileName);
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(path)))
            {
                // The zip comment carries the series id: a comment of "12" gives SeriesId "12".
                zip.SetComment(comment);
                foreach (string name in entries)
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    // Names ending in "/" are folder entries and get no data. Every file entry
                    // holds "data of " plus its own name, so a test can tell which entry a file on
                    // disk came from.
                    if (!name.EndsWith("/"))
                    {
                        byte[] data = Encoding.UTF8.GetBytes("data of " + name);
                        zip.Write(data, 0, data.Length);
                    }
                }
            }
            return path;
        }

        private OfflinePackageImporter Import(string package)
        {
            // The importer records the imported series in the ini file at this path.
            OfflinePackageImporter importer = new OfflinePackageImporter(iniPath);
            importer.GetSeriesName(package);
            // The progress callback is ignored because the tests only check the final result.
            importer.Importing(package, (step, fileName, index, count) => { });
            return importer;
        }

        private Dictionary<string, string> IniSeries()
        {
            // The value is read from section 课件系列, key CoursewareSeries, and turned into a map
            // from series id to name. An absent key gives the "" default.
            return new IniHelper(iniPath).ReadString("课件系列", "CoursewareSeries", "").ToObject<Dictionary<string, string>>();
        }

        private string[] FilesUnderRoot()
        {
            // Substring(root.Length + 1) drops the root and its separator, and the sort makes the
            // array independent of the order in which files are enumerated.
            return Directory.GetFiles(root, "*", SearchOption.AllDirectories)
                .Select(p => p.Substring(root.Length + 1).Replace('\\', '/')).OrderBy(p => p).ToArray();
        }

        [Fact]
        public void Import_UnpacksUnderTheSeriesFolder_CopiesCache_AndRecordsTheSeries()
        {
            // The package has a top folder "pkg", folder entries, Cache and CacheData files, and
            // one entry that climbs two levels up.
            string package = MakePackage("大班语言.zip", "12",
                "pkg/", "pkg/cover.jpg", "pkg/CacheData/", "pkg/CacheData/7.data", "pkg/Cache/song.mp3", "pkg/../../escape.txt");

            OfflinePackageImporter importer = Import(package);

            Assert.Equal("12", importer.SeriesId);
            Assert.Equal("data of pkg/CacheData/7.data", File.ReadAllText(Path.Combine(root, "Offline/12/CacheData/7.data")));
            // The "pkg/" prefix is dropped, so entries land under Offline/12/. Cache/song.mp3 is
            // also copied to AppCache/song.mp3, while CacheData stays only in the series folder.
            // escape.txt appears nowhere under the root.
            Assert.Equal(new[] { "AppCache/song.mp3", "Offline/12/Cache/song.mp3", "Offline/12/CacheData/7.data", "Offline/12/cover.jpg", "UserInfo.ini", "大班语言.zip" },
                FilesUnderRoot());
            // The series name is the package file name without its extension, so "大班语言.zip" is
            // recorded as "大班语言".
            Assert.Equal(new Dictionary<string, string> { { "12", "大班语言" } }, IniSeries());
            Assert.True(importer.IsSeriesExsited());
        }

        [Fact]
        public void ImportAgain_ReplacesTheSeriesFolder_AndKeepsOtherSeries()
        {
            Import(MakePackage("A.zip", "1", "a/Cache/x.mp3", "a/CacheData/old.data"));
            Import(MakePackage("B.zip", "2", "b/Cache/y.mp3"));
            // A2 reuses id 1. old.data vanishing while new.data appears shows that the series
            // folder is replaced, not merged. Series 2 keeps its files, and the map entry for 1 is
            // renamed to "A2".
            Import(MakePackage("A2.zip", "1", "a/Cache/x.mp3", "a/CacheData/new.data"));

            Assert.False(File.Exists(Path.Combine(root, "Offline/1/CacheData/old.data")));
            Assert.True(File.Exists(Path.Combine(root, "Offline/1/CacheData/new.data")));
            Assert.True(File.Exists(Path.Combine(root, "Offline/2/Cache/y.mp3")));
            Assert.Equal(new Dictionary<string, string> { { "1", "A2" }, { "2", "B" } }, IniSeries());
        }
    }
}
