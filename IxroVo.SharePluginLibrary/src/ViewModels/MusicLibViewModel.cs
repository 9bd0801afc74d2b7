using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace IxroVo.SharePluginLibrary.ViewModels
{
    /// <summary>
    /// 听音乐: one instance is shared by the music library screen, the playlist window and the mini
    /// player of the main window. The library shows the songs of a music menu entry, of a search or
    /// of the teacher's favourites one page at a time (a count call, then the list call for the
    /// page); the playlist is what the mini player plays. It holds no control: the mini player
    /// drives its media element from CurrentSong and IsPlaying.
    /// </summary>
    public class MusicLibViewModel : ViewModelBase
    {
        #region 私有变量
        private SonglistModel selectedSonglist;
        private string searchContent;
        private int songCount;
        private int currentPage;
        private SongModel currentSong;
        private bool isPlaying;
        /// <summary>
        /// The list call of what the library shows now and its parameters, for the other pages.
        /// </summary>
        private string listMethod;
        private Dictionary<string, string> listParameters;
        #endregion

        #region 公共属性
        /// <summary>
        /// 音乐菜单（歌单）
        /// </summary>
        public ObservableCollection<SonglistModel> SonglistList { get; } = new ObservableCollection<SonglistModel>();

        /// <summary>
        /// 热门搜索词
        /// </summary>
        public ObservableCollection<string> SearchWordList { get; } = new ObservableCollection<string>();

        /// <summary>
        /// 当前页的歌曲
        /// </summary>
        public ObservableCollection<SongModel> SongList { get; } = new ObservableCollection<SongModel>();

        /// <summary>
        /// 播放列表
        /// </summary>
        public ObservableCollection<SongModel> Playlist { get; } = new ObservableCollection<SongModel>();

        /// <summary>
        /// The menu entry shown; choosing one shows its songs. A search or the favourites clear it.
        /// </summary>
        public SonglistModel SelectedSonglist
        {
            get { return selectedSonglist; }
            set
            {
                selectedSonglist = value;
                RaisePropertyChanged("SelectedSonglist");
                if (value != null)
                {
                    ShowSongsByType(value);
                }
            }
        }

        /// <summary>
        /// 搜索内容
        /// </summary>
        public string SearchContent
        {
            get { return searchContent; }
            set
            {
                searchContent = value;
                RaisePropertyChanged("SearchContent");
            }
        }

        /// <summary>
        /// 歌曲总数（所有页）
        /// </summary>
        public int SongCount
        {
            get { return songCount; }
            set
            {
                songCount = value;
                RaisePropertyChanged("SongCount");
                RaisePropertyChanged("PageCount");
            }
        }

        /// <summary>
        /// Pages of ConfigBase.OnePageCount songs; an empty list still has its one empty page.
        /// </summary>
        public int PageCount
        {
            get { return Math.Max(1, (songCount + ConfigBase.OnePageCount - 1) / ConfigBase.OnePageCount); }
        }

        /// <summary>
        /// 当前页（从1开始）
        /// </summary>
        public int CurrentPage
        {
            get { return currentPage; }
            set
            {
                currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
        }

        /// <summary>
        /// The song of the playlist that the player plays; it is set again to play it from the
        /// start.
        /// </summary>
        public SongModel CurrentSong
        {
            get { return currentSong; }
            set
            {
                if (currentSong != null)
                {
                    currentSong.IsPlaying = false;
                }
                currentSong = value;
                if (currentSong != null)
                {
                    currentSong.IsPlaying = isPlaying;
                }
                RaisePropertyChanged("CurrentSong");
            }
        }

        /// <summary>
        /// 是否正在播放（false为暂停）
        /// </summary>
        public bool IsPlaying
        {
            get { return isPlaying; }
            set
            {
                isPlaying = value;
                if (currentSong != null)
                {
                    currentSong.IsPlaying = value;
                }
                RaisePropertyChanged("IsPlaying");
            }
        }
        #endregion

        #region 公共命令
        /// <summary>
        /// 音乐库加载完成：第一次打开时加载音乐菜单和热门搜索词
        /// </summary>
        public ICommand UCMusicLibPluginLoadedCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (SonglistList.Count == 0)
                    {
                        LoadMusicMenu();
                    }
                });
            }
        }

        /// <summary>
        /// Searches for the word given, or for SearchContent when none is.
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                return new RelayCommand<string>((x) =>
                {
                    if (x != null)
                    {
                        SearchContent = x;
                    }
                    ShowSearch();
                });
            }
        }

        /// <summary>
        /// 我的收藏
        /// </summary>
        public ICommand FavoriteListCommand
        {
            get { return new RelayCommand(() => ShowFavorites()); }
        }

        /// <summary>
        /// 收藏或取消收藏
        /// </summary>
        public ICommand FavoriteCommand
        {
            get { return new RelayCommand<SongModel>((x) => ToggleFavorite(x)); }
        }

        public ICommand PreviousPageCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (CurrentPage > 1)
                    {
                        LoadPage(CurrentPage - 1);
                    }
                });
            }
        }

        public ICommand NextPageCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (CurrentPage < PageCount)
                    {
                        LoadPage(CurrentPage + 1);
                    }
                });
            }
        }

        /// <summary>
        /// 播放（加入播放列表并播放）
        /// </summary>
        public ICommand PlayCommand
        {
            get { return new RelayCommand<SongModel>((x) => Play(x)); }
        }

        /// <summary>
        /// 加入播放列表
        /// </summary>
        public ICommand AddPlaylistCommand
        {
            get { return new RelayCommand<SongModel>((x) => AddToPlaylist(x)); }
        }

        /// <summary>
        /// 播放/暂停; with no song chosen yet it starts the playlist.
        /// </summary>
        public ICommand PlayPauseCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (CurrentSong == null)
                    {
                        Play(Playlist.FirstOrDefault());
                    }
                    else
                    {
                        IsPlaying = !IsPlaying;
                    }
                });
            }
        }

        public ICommand PreviousCommand
        {
            get { return new RelayCommand(() => Previous()); }
        }

        public ICommand NextCommand
        {
            get { return new RelayCommand(() => Next()); }
        }
        #endregion

        #region 播放列表
        /// <summary>
        /// Adds the song unless the playlist has it already, and returns the playlist's copy.
        /// </summary>
        internal SongModel AddToPlaylist(SongModel iSong)
        {
            SongModel song = Playlist.FirstOrDefault(s => s.SongId == iSong.SongId);
            if (song == null)
            {
                Playlist.Add(iSong);
                song = iSong;
            }
            return song;
        }

        internal void Play(SongModel iSong)
        {
            if (iSong != null)
            {
                isPlaying = true;
                CurrentSong = AddToPlaylist(iSong);
                IsPlaying = true;
            }
        }

        /// <summary>
        /// 下一首：the last song is followed by the first.
        /// </summary>
        internal void Next()
        {
            Step(1);
        }

        /// <summary>
        /// 上一首：the first song is preceded by the last.
        /// </summary>
        internal void Previous()
        {
            Step(-1);
        }

        private void Step(int iOffset)
        {
            if (Playlist.Count > 0)
            {
                int index = Playlist.IndexOf(CurrentSong);
                Play(Playlist[index < 0 ? 0 : (index + iOffset + Playlist.Count) % Playlist.Count]);
            }
        }
        #endregion

        #region 音乐库
        /// <summary>
        /// Loads the music menu and the search words, then shows the songs of the first menu entry.
        /// </summary>
        internal Task LoadMusicMenu()
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("teacherId", ConfigBase.TeacherId);
            return Task.Factory.StartNew(() => new object[]
            {
                APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetMusicMenu, param),
                APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetSearchWord, param)
            }).ContinueWith((t) =>
            {
                if (t.Result[0] == null)
                {
                    ShowMessage("LoadDataFail");
                    return;
                }
                SonglistList.Clear();
                foreach (MusicMenuModel menu in JsonHelper.ToObject<List<MusicMenuModel>>(t.Result[0].ToString()))
                {
                    SonglistList.Add(new SonglistModel()
                    {
                        SongListId = menu.MenuId,
                        SonglistName = menu.MenuName,
                        SonglistFaceUrl = menu.CoverImg,
                        SongCount = menu.SongCount,
                        Des = menu.Des,
                        AdderName = menu.AdderName
                    });
                }
                if (t.Result[1] != null)
                {
                    SearchWordList.Clear();
                    foreach (string word in JsonHelper.ToObject<List<string>>(t.Result[1].ToString()))
                    {
                        SearchWordList.Add(word);
                    }
                }
                SelectedSonglist = SonglistList.FirstOrDefault();
            }, UIScheduler());
        }

        internal Task ShowSongsByType(SonglistModel iSonglist)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("teacherId", ConfigBase.TeacherId);
            param.Add("typeId", iSonglist.SongListId);
            return ShowList(APIMethod.GetMusicNumByType, APIMethod.GetMusicListByType, param);
        }

        internal Task ShowSearch()
        {
            ClearSonglist();
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("teacherId", ConfigBase.TeacherId);
            param.Add("searchContent", (SearchContent ?? string.Empty).Trim());
            return ShowList(APIMethod.GetSearchMusicNum, APIMethod.GetSearchMusicList, param);
        }

        internal Task ShowFavorites()
        {
            ClearSonglist();
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("teacherId", ConfigBase.TeacherId);
            return ShowList(APIMethod.GetFavoriteMusicNum, APIMethod.GetFavoriteMusicList, param);
        }

        /// <summary>
        /// A search or the favourites are not a menu entry, so the entry is unselected without
        /// loading it; choosing it again shows its songs again.
        /// </summary>
        private void ClearSonglist()
        {
            selectedSonglist = null;
            RaisePropertyChanged("SelectedSonglist");
        }

        /// <summary>
        /// Asks for the number of songs, then shows the first page.
        /// </summary>
        private Task ShowList(string iNumMethod, string iListMethod, Dictionary<string, string> iParameters)
        {
            listMethod = iListMethod;
            listParameters = iParameters;
            return Task.Factory.StartNew(() => APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, iNumMethod, iParameters)).ContinueWith((t) =>
            {
                if (t.Result == null)
                {
                    ShowMessage("LoadDataFail");
                    return Task.CompletedTask;
                }
                SongCount = int.Parse(t.Result.ToString());
                return LoadPage(1);
            }, UIScheduler()).Unwrap();
        }

        /// <summary>
        /// Shows page iPage (from 1) of the list: rows startNum to endNum, endNum one past the
        /// page as in the other list calls (page 2 of 20 asks for 21 to 41).
        /// </summary>
        internal Task LoadPage(int iPage)
        {
            Dictionary<string, string> param = new Dictionary<string, string>(listParameters);
            int startNum = (iPage - 1) * ConfigBase.OnePageCount + 1;
            param.Add("startNum", startNum.ToString());
            param.Add("endNum", (startNum + ConfigBase.OnePageCount).ToString());
            string method = listMethod;
            return Task.Factory.StartNew(() => APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, method, param)).ContinueWith((t) =>
            {
                if (t.Result == null)
                {
                    ShowMessage("LoadDataFail");
                    return;
                }
                CurrentPage = iPage;
                SongList.Clear();
                foreach (MusicModel music in JsonHelper.ToObject<List<MusicModel>>(t.Result.ToString()))
                {
                    SongList.Add(new SongModel()
                    {
                        SongId = music.MusicId,
                        SongName = music.MusicName,
                        SongTotalTime = music.TotalTime,
                        SongUrl = music.MusicPath,
                        IsFavourite = music.IsFavourite == 1,
                        IsPersonalUpload = music.IsUpload == 1
                    });
                }
            }, UIScheduler());
        }

        /// <summary>
        /// Adds the song to the favourites, or removes it when it is one; the flag changes when the
        /// server agrees.
        /// </summary>
        internal Task ToggleFavorite(SongModel iSong)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("teacherId", ConfigBase.TeacherId);
            param.Add("musicId", iSong.SongId);
            string method = iSong.IsFavourite ? APIMethod.DelFavoriteMusic : APIMethod.FavoriteMusic;
            return Task.Factory.StartNew(() => APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, method, null, param)).ContinueWith((t) =>
            {
                if (t.Result != null && bool.Parse(t.Result.ToString()))
                {
                    iSong.IsFavourite = !iSong.IsFavourite;
                }
                else
                {
                    ShowMessage(iSong.IsFavourite ? "CancelCollectFail" : "CollectFail");
                }
            }, UIScheduler());
        }

        /// <summary>
        /// Results go back to the thread that asked (the UI thread in the program).
        /// </summary>
        private static TaskScheduler UIScheduler()
        {
            return SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Default;
        }

        private static void ShowMessage(string iKey)
        {
            IxroVoMessageBox.Show(Application.Current.Resources[iKey].ToString());
        }
        #endregion
    }
}
