/*
 * Tests MusicLibViewModel against a TestServer. ConfigBase.SoftConfigInfo's ApiUrl points at the
 * server, replies are queued as JSON wrapped by Ok, and the tests check both the view-model state
 * and the request URLs the server recorded. The paging and favourite tests also run inside a
 * TempCache, which sets ConfigBase's cache folder and account. The playlist test touches no
 * server.
 */
using System.Linq;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.ViewModels;
using Xunit;

namespace ClassPlat.Tests
{
    public class MusicLibTests
    {
        private static string Ok(string data)
        {
            // ResponseStatus 1 wraps a successful reply. TestServer itself answers
            // {"ResponseStatus":0} once its queue is empty.
            return "{\"ResponseStatus\":1,\"Data\":" + data + "}";
        }

        private static string Query(string url)
        {
            // This keeps everything after the first '?', so the query can be compared apart from
            // the path.
            return url.Substring(url.IndexOf('?') + 1);
        }

        [Fact]
        public void SongsOfAMenuEntry_AreCountedIntoPages_AndEachPageAsksForItsRows()
        {
            using (var server = new TestServer())
            using (new TempCache())
            {
                ConfigBase.SoftConfigInfo = new SoftInfoModel { ApiUrl = server.Address };
                ConfigBase.TeacherId = "t1";
                // The replies are used in order: the song count (45), then the rows of page 1,
                // then the rows of page 3.
                server.Enqueue(Ok("45"));
                server.Enqueue(Ok("[{\"MusicId\":\"m1\",\"MusicName\":\"Rain\",\"TotalTime\":\"01:05\",\"MusicPath\":\"http://f/m1.mp3\",\"IsFavourite\":1}]"));
                server.Enqueue(Ok("[{\"MusicId\":\"m41\",\"MusicName\":\"Sun\",\"IsFavourite\":0}]"));
                MusicLibViewModel vm = new MusicLibViewModel();

                vm.ShowSongsByType(new SonglistModel { SongListId = "k1" }).Wait();
                // 45 songs over the ranges seen below (20 per page: 1–21, then 41–61) give three
                // pages, and the first page loads straight away.
                Assert.Equal(3, vm.PageCount);
                Assert.Equal(1, vm.CurrentPage);
                SongModel song = vm.SongList.Single();
                // The fields are mapped from MusicId, MusicName, TotalTime and MusicPath, and
                // IsFavourite 1 becomes true.
                Assert.Equal(new object[] { "m1", "Rain", "01:05", "http://f/m1.mp3", true }, new object[] { song.SongId, song.SongName, song.SongTotalTime, song.SongUrl, song.IsFavourite });

                vm.LoadPage(3).Wait();
                Assert.Equal(3, vm.CurrentPage);
                Assert.Equal("m41", vm.SongList.Single().SongId);
                Assert.StartsWith("/api/Music/GetMusicNumByType/", server.RequestUrls[0]);
                Assert.Equal("teacherId=t1&typeId=k1", Query(server.RequestUrls[0]));
                Assert.StartsWith("/api/Music/GetMusicListByType/", server.RequestUrls[1]);
                // For page p, startNum is (p - 1) * 20 + 1 and endNum is startNum + 20. Page 1
                // gives 1 and 21, and page 3 gives 41 and 61.
                Assert.Equal("teacherId=t1&typeId=k1&startNum=1&endNum=21", Query(server.RequestUrls[1]));
                Assert.Equal("teacherId=t1&typeId=k1&startNum=41&endNum=61", Query(server.RequestUrls[2]));
            }
        }

        [Fact]
        public void Favourite_AddsOrRemovesByTheSongsFlag_AndFlipsItWhenTheServerAgrees()
        {
            using (var server = new TestServer())
            using (new TempCache())
            {
                ConfigBase.SoftConfigInfo = new SoftInfoModel { ApiUrl = server.Address };
                ConfigBase.TeacherId = "t1";
                server.Enqueue(Ok("true"));
                server.Enqueue(Ok("true"));
                MusicLibViewModel vm = new MusicLibViewModel();
                SongModel song = new SongModel { SongId = "m1" };

                // A new song starts with IsFavourite false, so the first toggle calls
                // FavoriteMusic and the second, now true, calls DelFavoriteMusic. Both server
                // replies are "true".
                vm.ToggleFavorite(song).Wait();
                Assert.True(song.IsFavourite);
                vm.ToggleFavorite(song).Wait();
                Assert.False(song.IsFavourite);

                Assert.StartsWith("/api/Music/FavoriteMusic/", server.RequestUrls[0]);
                Assert.StartsWith("/api/Music/DelFavoriteMusic/", server.RequestUrls[1]);
                Assert.Equal("teacherId=t1&musicId=m1", Query(server.RequestUrls[1]));
            }
        }

        [Fact]
        public void Playlist_NextAfterTheLastIsTheFirst_PreviousBeforeTheFirstIsTheLast()
        {
            MusicLibViewModel vm = new MusicLibViewModel();
            SongModel a = new SongModel { SongId = "a" };
            SongModel b = new SongModel { SongId = "b" };
            SongModel c = new SongModel { SongId = "c" };
            vm.AddPlaylistCommand.Execute(a);
            vm.AddPlaylistCommand.Execute(b);
            // Playing c, which is not in the list, appends it, so the list is a, b, c and c is
            // current.
            vm.PlayCommand.Execute(c);

            // Next after the last song wraps around to a, and Previous from a wraps back to c.
            vm.NextCommand.Execute(null);
            Assert.Same(a, vm.CurrentSong);
            vm.PreviousCommand.Execute(null);
            Assert.Same(c, vm.CurrentSong);
            vm.PreviousCommand.Execute(null);
            Assert.Same(b, vm.CurrentSong);
            // IsPlaying follows the current song and is cleared on the song that was left.
            Assert.True(b.IsPlaying);
            Assert.False(c.IsPlaying);

            // A new object with SongId "a" selects the existing instance a and adds nothing, so
            // songs are matched by id.
            vm.PlayCommand.Execute(new SongModel { SongId = "a" });
            Assert.Same(a, vm.CurrentSong);
            Assert.Equal(3, vm.Playlist.Count);
        }
    }
}
