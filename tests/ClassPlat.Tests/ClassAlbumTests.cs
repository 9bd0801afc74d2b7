using System.Collections.Generic;
using IxroVo.ClassAlbumPlugin.Models;
using Xunit;

namespace ClassPlat.Tests
{
    public class LocalClassStatisticsModelTests
    {
        [Fact]
        public void SelectingAClass_IsAnnouncedToItsRow()
        {
            // SelectAllCommand sets IsSelected on every row; the rows' check boxes follow it only
            // through this notification.
            var model = new LocalClassStatisticsModel { ClassName = "大一班", ClassPhotoNum = 12 };
            var changed = new List<string>();
            model.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            model.IsSelected = true;
            model.IsSelected = true;

            Assert.True(model.IsSelected);
            Assert.Equal(new[] { "IsSelected", "IsSelected" }, changed);
        }
    }
}
