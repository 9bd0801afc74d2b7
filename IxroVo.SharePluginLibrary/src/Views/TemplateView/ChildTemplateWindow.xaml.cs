/*
 * Hosts any UserControl in a titled dialog window. The two-argument constructor chains to the
 * default one, which builds the XAML, applies the full-screen helper and wires the close button,
 * before the title and content are set. When the window closes, its owner, if one is set, is
 * activated again.
 */
using IxroVo.CoreLibrary.PublicLib;
using System;
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.SharePluginLibrary.Views.TemplateView
{
    /// <summary>
    /// ChildTemplateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChildTemplateWindow : Window
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public ChildTemplateWindow()
        {
            InitializeComponent();

            FullScreenHelper.RepairWpfWindowFullScreenBehavior(this);

            this.btnClose.Click += BtnClose_Click;

            this.Closed += ChildTemplateWindow_Closed;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public ChildTemplateWindow(UserControl uc, string title)
            : this()
        {
            this.Title = title;
            // Replaces whatever the border held, so each window shows exactly one control.
            bd.Child = uc;
        }

        private void ChildTemplateWindow_Closed(object sender, EventArgs e)
        {
            if (this.Owner != null)
            {
                this.Owner.Activate();
            }
        }
    }
}
