/*
 * Fills the panel ug with one WeekNode per entry of strWeeks. Each entry is split on '~' into
 * start and end text. Its label joins the "Di" resource, the one-based week number and the "Zhou"
 * resource. The node whose zero-based index equals currentWeek is highlighted, and pressing any
 * node raises EjClick with that node's zero-based index.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace IxroVo.CourseTablePlugin.Views
{
    /// <summary>
    /// Interaction logic for WeekList.xaml
    /// </summary>
    public partial class WeekList : UserControl
    {
        public delegate void EjClickHandler(int selectIndex);
        public event EjClickHandler EjClick;

        public WeekList(List<String> strWeeks, int currentWeek)
        {
            InitializeComponent();

            for (int i = 0; i < strWeeks.Count; i++)
            {
                // Each entry must contain '~'; without it items[1] is out of range.
                string[] items=strWeeks[i].Split('~');
                // The label uses i + 1, so the first week shows 1, while currentWeek is compared
                // with the zero-based i.
                WeekNode wn = new WeekNode(string.Format("{0}{1}{2}", Application.Current.Resources["Di"].ToString(), (i + 1).ToString(), Application.Current.Resources["Zhou"].ToString()), items[0], items[1], i == currentWeek,i);
                wn.Margin = new Thickness(0, 0, 10, 10);
                // PreviewMouseDown tunnels, so the press is seen before the node's inner elements
                // handle it.
                wn.PreviewMouseDown += new MouseButtonEventHandler(wn_PreviewMouseDown);
          
                ug.Children.Add(wn);
            }
        }

        void wn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Nothing is raised when no handler is attached.
            if (EjClick != null)
            {
                EjClick(((WeekNode)sender).pubIndex);
            }
        }
    }
}
