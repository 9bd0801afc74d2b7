using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Views;

namespace IxroVo.SharePluginLibrary
{
    public class SharePluginConfig
    {
        /// <summary>
        /// Stays null until something assigns a player, so callers must check it first.
        /// </summary>
        public static IxroVoMediaElement MusicPlayer = null;

        /// <summary>
        /// One window shared app-wide, built when the class is first used.
        /// </summary>
        public static PopTemplateWindow PopWindow = new PopTemplateWindow();

    }
}
