using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.SharePluginLibrary.ViewModels;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// 迷你播放器 on the main window: plays the playlist of the MusicLibViewModel it gets as
    /// DataContext. Its media element is SharePluginConfig.MusicPlayer, which the video, sound,
    /// Flash, class and cartoon players pause.
    /// </summary>
    public partial class UCMiniMusicPlayer : UserControl
    {
        /// <summary>
        /// 点击播放列表
        /// </summary>
        public delegate void ClickPlaylistHandler(object sender);

        public event ClickPlaylistHandler ClickPlaylist;

        private MusicLibViewModel vm;

        public UCMiniMusicPlayer()
        {
            InitializeComponent();
            SharePluginConfig.MusicPlayer = musicPlayer;
            DataContextChanged += UCMiniMusicPlayer_DataContextChanged;
            // A song that ends is followed by the next of the playlist.
            musicPlayer.MediaEnded += (s, e) => vm?.Next();
            btnPlaylist.Click += (s, e) => ClickPlaylist?.Invoke(this);
        }

        private void UCMiniMusicPlayer_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (vm != null)
            {
                vm.PropertyChanged -= vm_PropertyChanged;
            }
            vm = DataContext as MusicLibViewModel;
            if (vm != null)
            {
                vm.PropertyChanged += vm_PropertyChanged;
            }
        }

        private void vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentSong" && vm.CurrentSong != null)
            {
                // As the other players do, a file of the file server is fetched from the school's
                // LAN server when there is one.
                string path = vm.CurrentSong.SongUrl;
                if (!string.IsNullOrWhiteSpace(ConfigBase.UDPServerAddress))
                {
                    path = "http://" + ConfigBase.UDPServerAddress + path.Replace(ConfigBase.FileServerAddress, string.Empty);
                }
                if (musicPlayer.IxroVoSource == path)
                {
                    musicPlayer.Position = TimeSpan.Zero;
                }
                else
                {
                    musicPlayer.IxroVoSource = path;
                }
            }
            else if (e.PropertyName == "IsPlaying")
            {
                if (vm.IsPlaying)
                {
                    musicPlayer.PlayMedia();
                }
                else
                {
                    musicPlayer.PauseMedia();
                }
            }
        }
    }
}
