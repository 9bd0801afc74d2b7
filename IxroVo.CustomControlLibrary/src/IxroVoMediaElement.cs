using System;
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.CustomControlLibrary
{
    /// <summary>
    /// A media element played from code: it starts only on PlayMedia or when IxroVoSource is set.
    /// </summary>
    public class IxroVoMediaElement : MediaElement
    {
        /// <summary>
        /// A URL or file path. Setting it plays that media; an empty value stops and unloads it.
        /// </summary>
        public static readonly DependencyProperty IxroVoSourceProperty =
            DependencyProperty.Register("IxroVoSource", typeof(string), typeof(IxroVoMediaElement), new PropertyMetadata(null, OnIxroVoSourceChanged));

        public string IxroVoSource
        {
            get { return (string)GetValue(IxroVoSourceProperty); }
            set { SetValue(IxroVoSourceProperty, value); }
        }

        public IxroVoMediaElement()
        {
            LoadedBehavior = MediaState.Manual;
        }

        public void PlayMedia()
        {
            Play();
        }

        public void PauseMedia()
        {
            Pause();
        }

        public void StopMedia()
        {
            Stop();
        }

        private static void OnIxroVoSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IxroVoMediaElement media = (IxroVoMediaElement)d;
            string path = (string)e.NewValue;
            if (string.IsNullOrEmpty(path))
            {
                media.Stop();
                media.Source = null;
            }
            else
            {
                media.Source = new Uri(path, UriKind.RelativeOrAbsolute);
                media.Play();
            }
        }
    }
}
