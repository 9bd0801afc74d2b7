using IxroVo.CoreLibrary.Models;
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

        /// <summary>
        /// What a remote control drives now; a reading window sets BookControl while it is open.
        /// </summary>
        public static ControlledTypes ControlType = ControlledTypes.DisableControl;

        /// <summary>
        /// The book being read while ControlType is BookControl, else null.
        /// </summary>
        public static Book BookControl = null;

    }
}
