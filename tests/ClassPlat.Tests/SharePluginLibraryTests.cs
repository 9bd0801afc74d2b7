/*
 * Tests the file piece splitter, the resumable chunked uploader with its video transcode step, and
 * the resumable downloader against local HTTP endpoints. Upload tests script a TestServer with one
 * queued reply per request and then read back the URLs and bodies it recorded. Download tests
 * answer from an HttpListener whose handler reads the request itself. ConfigBase.SoftConfigInfo
 * and ConfigBase.DownloadDataDirectory are static, so each test sets them first and runs inside a
 * TempCache.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.SharePluginLibrary;
using IxroVo.SharePluginLibrary.FileHandler;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.ViewModels;
using Xunit;

namespace ClassPlat.Tests
{
    public class FileSplitTests
    {
        [Fact]
        public void Pieces_AreFullExceptTheLast_AndNullPastTheEnd()
        {
            string path = Path.GetTempFileName();
            // 1024 mod 251 is 20, so a piece read from the wrong offset would hold different bytes
            // and fail the comparison.
            byte[] data = Enumerable.Range(0, 2500).Select(i => (byte)(i % 251)).ToArray();
            File.WriteAllBytes(path, data);
            try
            {
                FileSplit split = new FileSplit(path) { PieceSize = 1024 };

                // 2500 bytes at 1024 per piece give pieces of 1024, 1024 and 452, so the count
                // rounds up.
                Assert.Equal(3, split.PieceCount);
                Assert.Equal(data.Skip(1024).Take(1024), split.GetPiece(1));
                Assert.Equal(data.Skip(2048), split.GetPiece(2));
                Assert.Null(split.GetPiece(3));
                // Reading by offset returns what is left up to the end of the file, here 500
                // bytes, when that is less than a piece.
                Assert.Equal(data.Skip(2000), split.GetPieceByOffset(2000));
                // An offset equal to the file length is past the end and gives null, like piece
                // index 3.
                Assert.Null(split.GetPieceByOffset(2500));
                split.PieceSize = 500;
                // 2500 divides evenly by 500, so there is no short last piece.
                Assert.Equal(5, split.PieceCount);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }

    public class UploadTaskModelTests
    {
        /// <summary>
        /// A successful reply whose StartOffset is the byte the uploader must send next.
        /// </summary>
        private static string Ok(long startOffset)
        {
            return "{\"ResponseStatus\":1,\"Data\":{\"StartOffset\":" + startOffset + "}}";
        }

        // The file bytes of a multipart body: between the part's headers and the closing boundary.
        private static string Piece(string body)
        {
            // The part's headers end at the first blank line, and the file bytes run to the last
            // CRLF before the closing boundary.
            int start = body.IndexOf("\r\n\r\n") + 4;
            return body.Substring(start, body.LastIndexOf("\r\n--") - start);
        }

        internal static void WaitFor(Func<bool> condition)
        {
            // Polls for up to 200 × 50 ms, about ten seconds, then asserts once more so a timeout
            // fails the test.
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(condition());
        }

        [Fact]
        public void Upload_SendsEachPieceFromTheOffsetTheServerReports_ResumesAfterAFailure_AndMarksTheLast()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // 250000 bytes in three runs of letters, so each body shows exactly which byte range
            // was sent; each full piece is 102400 bytes.
            File.WriteAllText(path, new string('Q', 102400) + new string('W', 102400) + new string('Z', 45200));
            using (var server = new TestServer())
            using (new TempCache())
            {
                ConfigBase.SoftConfigInfo = new SoftInfoModel { FileUrl = server.Address };
                server.Enqueue(Ok(51200));
                // The second request is refused, so the first Upload stops after sending offset
                // 51200 once.
                server.Enqueue("{\"ResponseStatus\":0}");
                UploadTaskModel task = new UploadTaskModel(path, "/ChildPlat/Album/a.bin", false, "f1");
                bool completed = false;
                task.FileUploadComplated += (sender, e) => completed = true;

                task.Upload();
                // The failure must not raise the completion event.
                WaitFor(() => task.UploadStatus == TransferCodeState.上传失败);
                Assert.False(completed);
                server.Enqueue(Ok(153600));
                server.Enqueue(Ok(250000));
                // The second call resumes from 51200, the last offset the server reported, not
                // from 0 and not from 102400.
                task.Upload();
                WaitFor(() => completed);

                Assert.Equal(TransferCodeState.完成, task.UploadStatus);
                string[] queries = server.RequestUrls.Select(u => u.Substring(u.IndexOf('?') + 1)).ToArray();
                // Request two and three share offset 51200 because the refused one is retried; the
                // last is flagged isLast since 153600 + 102400 reaches past 250000.
                Assert.Equal(new[]
                {
                    "offset=0&isLast=False&relativeServerName=%2fChildPlat%2fAlbum%2fa.bin",
                    "offset=51200&isLast=False&relativeServerName=%2fChildPlat%2fAlbum%2fa.bin",
                    "offset=51200&isLast=False&relativeServerName=%2fChildPlat%2fAlbum%2fa.bin",
                    "offset=153600&isLast=True&relativeServerName=%2fChildPlat%2fAlbum%2fa.bin"
                }, queries);
                // Even though the server asks for 51200 next, the first piece still carries the
                // full 102400 bytes from offset 0.
                Assert.Equal(new string('Q', 102400), Piece(server.RequestBodies[0]));
                Assert.Equal(new string('Q', 51200) + new string('W', 51200), Piece(server.RequestBodies[2]));
                // The last piece is short: 51200 W plus 45200 Z, 96400 bytes.
                Assert.Equal(new string('W', 51200) + new string('Z', 45200), Piece(server.RequestBodies[3]));
                Assert.Contains("filename=\"a.bin\"", server.RequestBodies[3]);
            }
            File.Delete(path);
        }

        [Fact]
        public void UploadOfAVideo_EndsAsTranscodeFailed_WhenTheTranscodeIsRefusedOrItsStatusUnreadable()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllText(path, "video");
            using (var server = new TestServer())
            using (new TempCache())
            {
                ConfigBase.SoftConfigInfo = new SoftInfoModel { FileUrl = server.Address };
                int completed = 0;
                // The 5-byte file fits in one piece, so one reply finishes the upload and the next
                // reply answers the transcode step.
                server.Enqueue(Ok(5));
                // Data false refuses the transcode; the completion event still fires, with status
                // 转码失败.
                server.Enqueue("{\"ResponseStatus\":1,\"Data\":false}");
                UploadTaskModel refused = new UploadTaskModel(path, "/ChildPlat/Album/v.mp4", true, "v1");
                refused.FileUploadComplated += (sender, e) => completed++;
                refused.Upload();
                WaitFor(() => completed == 1);
                Assert.Equal(TransferCodeState.转码失败, refused.UploadStatus);

                server.Enqueue(Ok(5));
                server.Enqueue("{\"ResponseStatus\":1,\"Data\":true}");
                // The transcode is accepted, but the status query returns a string the uploader
                // cannot read as a result, which also ends as 转码失败.
                server.Enqueue("{\"ResponseStatus\":1,\"Data\":\"busy\"}");
                UploadTaskModel unreadable = new UploadTaskModel(path, "/ChildPlat/Album/v.mp4", true, "v2");
                unreadable.FileUploadComplated += (sender, e) => completed++;
                unreadable.Upload();
                WaitFor(() => completed == 2);
                Assert.Equal(TransferCodeState.转码失败, unreadable.UploadStatus);
            }
            File.Delete(path);
        }
    }

    public class FileDownloadTests
    {
        // An HttpListener started on a free port of 127.0.0.1.
        private static HttpListener Listen(out string address)
        {
            HttpListener listener = new HttpListener();
            // Binding port 0 lets the system pick a free port; the probe is stopped so
            // HttpListener can take the same port.
            System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(address);
            listener.Start();
            return listener;
        }

        [Fact]
        public void StoppedDownload_SavesItsOffset_AndTheRecordResumesFromIt()
        {
            byte[] content = Enumerable.Range(0, 300000).Select(i => (byte)(i % 253)).ToArray();
            string range = null;
            string address;
            HttpListener listener = Listen(out address);
            listener.BeginGetContext(ar =>
            {
                HttpListenerContext context = listener.EndGetContext(ar);
                range = context.Request.Headers["Range"];
                // Substring(6) skips "bytes=", and the trailing dash of an open range is trimmed
                // to leave the start offset.
                int from = int.Parse(range.Substring(6).TrimEnd('-'));
                context.Response.StatusCode = 206;
                context.Response.ContentLength64 = content.Length - from;
                context.Response.OutputStream.Write(content, from, content.Length - from);
                context.Response.Close();
            }, null);
            using (TempCache cache = new TempCache())
            {
                ConfigBase.DownloadDataDirectory = cache.Root;
                string path = cache.Root + "song.mp3";
                Directory.CreateDirectory(cache.Root);
                // The file holds 120000 good bytes and 5000 zero bytes past DownloadedSize; the
                // final comparison passes only if the resume writes from offset 120000 over them.
                File.WriteAllBytes(path, content.Take(120000).Concat(new byte[5000]).ToArray());
                UCFileDownloadViewModel vm = new UCFileDownloadViewModel();
                vm.DownloadList.Add(new FileDownload { FileId = "f1", SaveFilePath = path, ServerFilePath = address + "song.mp3", DownloadedSize = 120000 });

                // Stopping saves each listed download as a JSON record under the download
                // directory, named by FileId.
                vm.StopDownload();
                string record = cache.Root + "teacher/f1.data";
                FileDownload resumed = JsonHelper.ToObject<FileDownload>(File.ReadAllText(record));
                bool completed = false;
                resumed.DownloadComplated += (sender, e) => completed = true;
                resumed.StartDownloadTask();
                // Polls for up to 100 × 50 ms before the assertion.
                for (int i = 0; i < 100 && !completed; i++)
                {
                    Thread.Sleep(50);
                }

                Assert.True(completed);
                // The resumed download asks only for the bytes after its saved DownloadedSize.
                Assert.Equal("bytes=120000-", range);
                Assert.Equal(content, File.ReadAllBytes(path));
                // The record is deleted once the download completes.
                Assert.False(File.Exists(record));
            }
            listener.Close();
        }

        [Fact]
        public void Download_EndsWithTheStreamWhenNoLengthIsSent_AndAsAnErrorWhenTheServerRefuses()
        {
            byte[] content = Enumerable.Range(0, 150000).Select(i => (byte)(i % 249)).ToArray();
            string address;
            HttpListener listener = Listen(out address);
            // One thread answers both downloads in order: the chunked reply first, then the 404,
            // so the second download must start only after the first finishes.
            new Thread(() =>
            {
                HttpListenerContext context = listener.GetContext();
                // Chunked sending omits Content-Length, so the download can end only when the
                // stream closes.
                context.Response.SendChunked = true;
                context.Response.OutputStream.Write(content, 0, content.Length);
                context.Response.Close();
                context = listener.GetContext();
                context.Response.StatusCode = 404;
                context.Response.Close();
            }) { IsBackground = true }.Start();
            using (TempCache cache = new TempCache())
            {
                ConfigBase.DownloadDataDirectory = cache.Root;
                Directory.CreateDirectory(cache.Root);
                string path = cache.Root + "song.mp3";
                FileDownload chunked = new FileDownload { FileId = "f1", SaveFilePath = path, ServerFilePath = address + "song.mp3" };
                bool completed = false;
                chunked.DownloadComplated += (sender, e) => completed = true;
                chunked.StartDownloadTask();
                UploadTaskModelTests.WaitFor(() => completed);
                Assert.Equal(content, File.ReadAllBytes(path));

                FileDownload missing = new FileDownload { FileId = "f2", SaveFilePath = cache.Root + "gone.mp3", ServerFilePath = address + "gone.mp3" };
                missing.StartDownloadTask();
                // A refused request sets IsError and clears IsDownloading instead of raising
                // completion.
                UploadTaskModelTests.WaitFor(() => missing.IsError);
                Assert.False(missing.IsDownloading);
            }
            listener.Close();
        }
    }
}
