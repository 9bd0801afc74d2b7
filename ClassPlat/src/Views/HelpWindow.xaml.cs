/*
 * Help window whose content lives in XAML; the code only initializes it and closes it from the
 * close button.
 */
using System.Windows;

namespace ClassPlat.Views
{
    /// <summary>
    /// 帮助窗口
    /// </summary>
    public partial class HelpWindow : Window
    {
        public HelpWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 关闭按钮单击事件
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
