/*
 * Runs a picture slideshow: setting AdvertPicList stores the list and shows the picture at the
 * current index, Pre and Next step that index, and Play starts a timer that advances it. Each
 * change fades the image out over one second, then loads the new picture, which appears at full
 * opacity because the animation does not hold its end value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace IxroVo.ClassAlbumPlugin.Views
{
    /// <summary>
    /// UCSlideShow.xaml 的交互逻辑
    /// </summary>
    public partial class UCSlideShow : UserControl
    {
        /// <summary>
        /// Raises Elapsed off the UI thread, so SwitchPicEvent hands the work to the Dispatcher.
        /// </summary>
        System.Timers.Timer switchPicTimer = new System.Timers.Timer();

        private string currentImagePath = string.Empty;
        public List<string> AdvertPicList
        {
            set { SetValue(advertPicList, value); }
            get { return (List<string>)GetValue(advertPicList); }
        }
        public static DependencyProperty advertPicList = DependencyProperty.Register("advertPicList", typeof(List<string>), typeof(UCSlideShow), 
            new PropertyMetadata(new PropertyChangedCallback(loadAdvertPic)));

        /// <summary>
        /// Index into currentList; it is kept when a new list arrives, and StartPlay wraps it if it
        /// is out of range.
        /// </summary>
        private int i = 0;
        /// <summary>
        /// StartPlay reads this list, not AdvertPicList; it is static and is set from the property
        /// callback.
        /// </summary>
        private static List<string> currentList;

        private static void loadAdvertPic(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            UCSlideShow sc = (UCSlideShow)sender;
            if (e.Property == advertPicList)
            {
                sc.AdvertPicList = (List<string>)e.NewValue;
                currentList = sc.AdvertPicList;
                sc.StartPlay();
            }
        }

        public UCSlideShow()
        {
            InitializeComponent();
            switchPicTimer.Elapsed += new System.Timers.ElapsedEventHandler(SwitchPicEvent);
        }

        public void Play()
        {
            media.Play();
            // 5000 ms, so the picture advances every five seconds until Stop.
            switchPicTimer.Interval = 5000;
            switchPicTimer.Start();
        }
        public void Stop()
        {
            media.Stop();
            switchPicTimer.Stop();
        }
        public void Pre()
        {
            i--;
            StartPlay();
        }
        public void Next()
        {
            i++;
            StartPlay();
        }

        private void SwitchPicEvent(object sender, EventArgs e)
        {
            i++;
            this.Dispatcher.BeginInvoke(new Action(() => { StartPlay(); }));
        }
        private void StartPlay()
        {
            if (null != currentList && currentList.Count > 0)
            {
                // An out-of-range index wraps first, so every picture is shown, the last and a
                // single one included. With Count 4, i of 4 becomes 0, and i of -1 becomes 3.
                if (i >= currentList.Count)
                {
                    i = 0;
                }
                else if (i < 0)
                {
                    i = currentList.Count - 1;
                }

                // The path is saved for SwitchPic, which only runs after the one-second fade from
                // opacity 1 to 0 completes.
                currentImagePath = currentList[i];
                //图片的绽放
                DoHandlerStop(UIElement.OpacityProperty, 1, 0, 1, imgAdvertPic, new EventHandler(SwitchPic));
            }
        }
        private void SwitchPic(object sender, EventArgs e)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            // OnLoad reads the whole image during EndInit, so the file is not kept open after
            // loading.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.UriSource = new Uri(currentImagePath, UriKind.RelativeOrAbsolute);
            bitmap.EndInit();
            imgAdvertPic.Source = bitmap;
        }

        private void DoHandlerStop(DependencyProperty dp, double from, double to, double duration, UIElement element, EventHandler complateHander)
        {
            DoubleAnimation db = new DoubleAnimation();
            db.From = from;
            db.To = to;
            db.Duration = TimeSpan.FromSeconds(duration);
            // Stop drops the animated value when the animation ends, returning opacity to 1 just
            // as SwitchPic sets the new source.
            db.FillBehavior = FillBehavior.Stop;
            db.Completed += complateHander;
            element.BeginAnimation(dp, db);
        }
    }
}
