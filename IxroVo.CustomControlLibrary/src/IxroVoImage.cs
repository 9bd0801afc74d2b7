/*
 * Loads EJImageUrl into the template's PART_Image as a BitmapImage, reloading it whenever the URL
 * or DecodePixelWidth changes or a template is applied. Text that is not an absolute URI is
 * treated as a path relative to the working directory. While a remote picture is still
 * downloading, the Image is fixed at DefaultImageWidth by DefaultImageHeight, and its size is
 * released to automatic when the download completes. Any error while setting up the bitmap leaves
 * the area empty.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// Shows the picture at EJImageUrl, a web address or a file path. A web picture is downloaded
    /// in the background; until it arrives the picture area keeps the default image size.
    /// </summary>
    public class IxroVoImage : Control
    {
        /// <summary>
        /// The change callback reloads the picture, and setting it to null or white space clears
        /// the picture.
        /// </summary>
        public static readonly DependencyProperty EJImageUrlProperty =
            DependencyProperty.Register("EJImageUrl", typeof(string), typeof(IxroVoImage), new PropertyMetadata(null, OnImageChanged));

        /// <summary>
        /// Width in pixels the picture is decoded to; 0 keeps its own size.
        /// </summary>
        public static readonly DependencyProperty DecodePixelWidthProperty =
            DependencyProperty.Register("DecodePixelWidth", typeof(int), typeof(IxroVoImage), new PropertyMetadata(0, OnImageChanged));

        /// <summary>
        /// Used only while a download is in progress; 0 leaves that dimension automatic.
        /// </summary>
        public static readonly DependencyProperty DefaultImageWidthProperty =
            DependencyProperty.Register("DefaultImageWidth", typeof(int), typeof(IxroVoImage), new PropertyMetadata(0));

        public static readonly DependencyProperty DefaultImageHeightProperty =
            DependencyProperty.Register("DefaultImageHeight", typeof(int), typeof(IxroVoImage), new PropertyMetadata(0));

        /// <summary>
        /// AddOwner shares Image.Stretch's property definition, so it has the same default and
        /// value type as Image.Stretch.
        /// </summary>
        public static readonly DependencyProperty StretchProperty =
            Image.StretchProperty.AddOwner(typeof(IxroVoImage));

        private Image image;

        public string EJImageUrl
        {
            get { return (string)GetValue(EJImageUrlProperty); }
            set { SetValue(EJImageUrlProperty, value); }
        }

        public int DecodePixelWidth
        {
            get { return (int)GetValue(DecodePixelWidthProperty); }
            set { SetValue(DecodePixelWidthProperty, value); }
        }

        public int DefaultImageWidth
        {
            get { return (int)GetValue(DefaultImageWidthProperty); }
            set { SetValue(DefaultImageWidthProperty, value); }
        }

        public int DefaultImageHeight
        {
            get { return (int)GetValue(DefaultImageHeightProperty); }
            set { SetValue(DefaultImageHeightProperty, value); }
        }

        public Stretch Stretch
        {
            get { return (Stretch)GetValue(StretchProperty); }
            set { SetValue(StretchProperty, value); }
        }

        static IxroVoImage()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IxroVoImage), new FrameworkPropertyMetadata(typeof(IxroVoImage)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Without this part, LoadImage does nothing.
            image = GetTemplateChild("PART_Image") as Image;
            LoadImage();
        }

        private static void OnImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((IxroVoImage)d).LoadImage();
        }

        private void LoadImage()
        {
            if (image == null)
            {
                return;
            }
            // The old picture is cleared first, so an empty or failing URL leaves no stale image
            // behind.
            image.Source = null;
            string url = EJImageUrl;
            if (string.IsNullOrWhiteSpace(url))
            {
                return;
            }
            BitmapImage bitmap = new BitmapImage();
            try
            {
                Uri uri;
                // Web addresses and rooted paths parse as absolute URIs. Something like
                // "images\a.png" does not, so Path.GetFullPath resolves it against the current
                // directory.
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                {
                    uri = new Uri(Path.GetFullPath(url));
                }
                bitmap.BeginInit();
                bitmap.UriSource = uri;
                // OnLoad reads the whole file at once, so a cached file is not kept locked.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                // With only the width given, the decoder keeps the aspect ratio for the height; 0
                // or less decodes at the picture's own size.
                if (DecodePixelWidth > 0)
                {
                    bitmap.DecodePixelWidth = DecodePixelWidth;
                }
                bitmap.EndInit();
            }
            catch (Exception)
            {
                // A missing or unreadable file shows no picture.
                return;
            }
            // This is true only for a remote source whose bytes have not all arrived when EndInit
            // returns. Local files load at once and skip the default size.
            if (bitmap.IsDownloading)
            {
                SetImageSize(DefaultImageWidth, DefaultImageHeight);
                bitmap.DownloadCompleted += (sender, e) => SetImageSize(0, 0);
            }
            image.Source = bitmap;
        }

        private void SetImageSize(int width, int height)
        {
            // Zero or negative values become NaN, which lets the Image size itself from its source
            // and layout.
            image.Width = width > 0 ? width : double.NaN;
            image.Height = height > 0 ? height : double.NaN;
        }
    }
}
