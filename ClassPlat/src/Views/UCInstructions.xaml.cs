/*
 * Instructions control whose content is entirely XAML; code only initializes it.
 */
using System.Windows.Controls;

namespace ClassPlat.Views
{
    /// <summary>
    /// 使用说明
    /// </summary>
    public partial class UCInstructions : UserControl
    {
        public UCInstructions()
        {
            InitializeComponent();
        }
    }
}
