/*
 * Picks a time of day in two steps from a popup. Opening the popup lists whole hours from 06:00 to
 * 20:00. Clicking an hour writes "HH:00" and switches to that hour's minutes in steps of five.
 * Clicking a minute unchecks btnTime, writes the final "HH:mm" and raises SelectTimeChanged. The
 * CurrentTime setter only stores a starting value read at Loaded, while the getter returns the
 * text box, so the two can differ. currentHour and currentMinute hold unpadded numbers so that the
 * lists can mark the matching items.
 */
using IxroVo.CoreLibrary.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// UCTimeSelector.xaml 的交互逻辑
    /// </summary>
    public partial class UCTimeSelector : UserControl
    {
        /// <summary>
        /// Starting value given before load; afterwards it follows each pick.
        /// </summary>
        private string currentTime;
        private string currentHour = string.Empty;
        private string currentMinute = string.Empty;

        /// <summary>
        /// 当前时间
        /// </summary>
        public string CurrentTime
        {
            // Setting this after Loaded does not change the displayed text.
            set { currentTime = value; }
            get { return this.txtTime.Text; }
        }

        public UCTimeSelector()
        {
            InitializeComponent();

            this.Loaded += UCTimeSelector_Loaded;

            popup.Opened += Popup_Opened;//加载时间数据
        }

        private void UCTimeSelector_Loaded(object sender, RoutedEventArgs e)
        {            
            // With no preset, the clock time is used: at 09:05 the text is "09:05", currentHour is
            // "9" and currentMinute is "5".
            if (string.IsNullOrEmpty(currentTime))
            {
                DateTime now = DateTime.Now;
                txtTime.Text = now.ToString("HH:mm");
                currentHour = now.Hour.ToString();
                currentMinute = now.Minute.ToString();
            }
            else
            {
                txtTime.Text = currentTime;
                // DateTime.Parse throws FormatException on text it cannot read; "14:30" yields
                // hour "14" and minute "30".
                DateTime now = DateTime.Parse(currentTime);
                currentHour = now.Hour.ToString();
                currentMinute = now.Minute.ToString();
            }
        }

        private void Popup_Opened(object sender, EventArgs e)
        {
            lsHours.Visibility = Visibility.Visible;
            // Every opening starts on the hour list, even if the minute list was showing last
            // time.
            lsMinutes.Visibility = Visibility.Hidden;


            LoadHours();
        }

        #region===================== 2018.11.7 Add

        private void rbtnSelect_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rbtn = sender as RadioButton;
            DicModel radValue = rbtn.Tag as DicModel;
            if (radValue != null)
            {
                //小时
                if (radValue.Tag.ToString() == "0")
                {
                    lsHours.Visibility = Visibility.Hidden;
                    lsMinutes.Visibility = Visibility.Visible;

                    LoadMinutes(radValue);

                    currentHour = radValue.Id;

                    // Picking an hour changes the text to "HH:00" but raises no event until a
                    // minute is picked.
                    this.txtTime.Text = radValue.DisplayName;
                    currentTime = radValue.DisplayName;
                }
                //分钟
                else if (radValue.Tag.ToString() == "1")
                {
                    currentMinute = radValue.Id;

                    this.btnTime.IsChecked = false;
                    this.txtTime.Text = radValue.DisplayName;
                    currentTime = radValue.DisplayName;

                    this.OnSelectTimeChanged();
                }
            }
        }

        #region======================== Load Data
        /// <summary>
        /// 加载小时的内容
        /// </summary>
        private void LoadHours()
        {
            List<DicModel> list = new List<DicModel>();

            // 小时
            for (int hour = 6; hour < 21; hour++)
            {
                DicModel item = new DicModel()
                {
                    Id = hour.ToString(),
                    DisplayName = string.Format("{0}:00", hour.ToString().PadLeft(2, '0')),
                    Tag = "0",
                    IsSelected = hour.ToString() == currentHour,
                };

                list.Add(item);
            }

            lsHours.ItemsSource = list;
        }

        /// <summary>
        /// 加载当前时间的分钟内容
        /// </summary>
        /// <param name="hour"></param>
        private void LoadMinutes(DicModel hour)
        {
            List<DicModel> list = new List<DicModel>();

            // 分钟
            for (int minute = 0; minute < 60; minute += 5)
            {
                DicModel item = new DicModel()
                {
                    Id = minute.ToString(),
                    DisplayName = string.Format("{0}:{1}", hour.Id.PadLeft(2, '0'), minute.ToString().PadLeft(2, '0')),
                    Tag = "1",
                    IsSelected = minute.ToString() == currentMinute,
                };

                list.Add(item);
            }

            lsMinutes.ItemsSource = list;
        }
        #endregion

        /// <summary>
        /// 当日期改变时触发,使用自定义事件
        /// </summary>
        public event EventHandler SelectTimeChanged;

        /// <summary>
        /// 触发事件方法
        /// </summary>
        public void OnSelectTimeChanged()
        {
            if (SelectTimeChanged != null)
            {
                // EventArgs is passed as null, so handlers must not read it.
                SelectTimeChanged(this, null);
            }
        }
        #endregion
    }
}
