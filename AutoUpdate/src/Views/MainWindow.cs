/*
 * Once shown, the window downloads the file at the URL given to its constructor into the user's
 * temp folder, showing progress as it goes. When the download finishes, it opens that file and
 * closes itself. The constructor only stores the URL and defers the work to Loaded, so the text
 * blocks exist before anything writes to them.
 */
namespace AutoUpdate.Views
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Windows;
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly string downloadPath;

        public MainWindow(string downloadPath)
        {
            InitializeComponent();
            this.downloadPath = downloadPath;
            Loaded += (sender, e) => Download();
        }

        /// <summary>
        /// Downloads the new version named by ClassPlat into the temp folder, then starts it: txtOne
        /// names the file, txtTwo shows the progress and txtThree the state or the error.
        /// </summary>
        private void Download()
        {
            // An empty or whitespace path shows a message and starts no download.
            if (string.IsNullOrWhiteSpace(downloadPath))
            {
                txtThree.Text = "未指定要下载的文件";
                return;
            }
            try
            {
                // A relative or malformed string throws here, and the catch below shows its
                // message.
                Uri uri = new Uri(downloadPath);
                string fileName = Path.GetFileName(uri.LocalPath);
                string localPath = Path.Combine(Path.GetTempPath(), fileName);
                txtOne.Text = fileName;
                txtThree.Text = "下载中";
                WebClient client = new WebClient();
                client.DownloadProgressChanged += (sender, e) =>
                {
                    // Bytes are divided by 1048576 for megabytes, so 5242880 bytes received shows
                    // 5.0 MB.
                    txtTwo.Text = string.Format("{0}%  {1:F1} MB / {2:F1} MB", e.ProgressPercentage, e.BytesReceived / 1048576.0, e.TotalBytesToReceive / 1048576.0);
                };
                client.DownloadFileCompleted += (sender, e) =>
                {
                    // The client is disposed when the download ends, whether it succeeded or
                    // failed.
                    client.Dispose();
                    if (e.Error != null)
                    {
                        txtThree.Text = e.Error.Message;
                        return;
                    }
                    txtThree.Text = "下载完成";
                    try
                    {
                        // Shell execute opens an installer or package as Windows opens it.
                        Process.Start(new ProcessStartInfo(localPath) { UseShellExecute = true });
                        // The window closes only if the file was opened; a launch failure leaves
                        // it open with the error shown.
                        Close();
                    }
                    catch (Exception ex)
                    {
                        txtThree.Text = ex.Message;
                    }
                };
                client.DownloadFileAsync(uri, localPath);
            }
            catch (Exception ex)
            {
                txtThree.Text = ex.Message;
            }
        }
    }
}
