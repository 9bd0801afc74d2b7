/*
 * Builds one week tile showing a name, a start text and an end text. When isCurrent is true the
 * tile gets a fixed highlight background and all four text blocks, including txtMiddle, turn
 * white. Hovering draws a coloured border on grd, and leaving makes it transparent again, so only
 * the tile under the pointer shows a border. pubIndex holds the zero-based position passed in,
 * which WeekList reads when the tile is pressed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IxroVo.CourseTablePlugin.Views
{
    /// <summary>
    /// Interaction logic for WeekNode.xaml
    /// </summary>
    public partial class WeekNode : UserControl
    {
        /// <summary>
        /// Zero-based position of this tile in its list, set by the constructor and reported
        /// through WeekList.EjClick.
        /// </summary>
        public int pubIndex = 0;
     
        public WeekNode(string name,string start,string end,bool isCurrent,int index)
        {
            InitializeComponent();
            this.MouseEnter += new MouseEventHandler(WeekNode_MouseEnter);
            this.MouseLeave += new MouseEventHandler(WeekNode_MouseLeave);
            txtName.Text = name;
            txtStart.Text = start;
            txtEnd.Text = end;
            if (isCurrent)
            {
                // Only the current week is highlighted; other tiles keep the look set in XAML.
                grd.Background =new SolidColorBrush((Color)ColorConverter.ConvertFromString("#8ac33c"));
                txtName.Foreground = new SolidColorBrush(Colors.White);
                txtStart.Foreground = new SolidColorBrush(Colors.White);
                txtEnd.Foreground = new SolidColorBrush(Colors.White);
                txtMiddle.Foreground = new SolidColorBrush(Colors.White);
            }

            pubIndex = index;
        }

        void WeekNode_MouseLeave(object sender, MouseEventArgs e)
        {
            // Transparent rather than removed, so the tile keeps its layout while only the colour
            // disappears.
            this.grd.BorderBrush = new SolidColorBrush(Colors.Transparent);
        }

        void WeekNode_MouseEnter(object sender, MouseEventArgs e)
        {
            this.grd.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fe9002"));
        }
        
    }
}
