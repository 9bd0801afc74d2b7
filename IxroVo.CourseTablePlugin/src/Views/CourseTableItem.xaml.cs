/*
 * Shows one week of course arrangements as a grid of seven days with a morning and an afternoon
 * slot each, and turns clicks in that grid into events or save requests. The constructor parses
 * the week's first date and fills every slot from a list of models. Each filled slot stores its
 * model in the Tag of its label and buttons, and every click handler reads the model back from
 * Tag. Saving an edited course name calls the API, updates the shared list and redraws only that
 * day through ReLoadData.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.CustomControlLibrary;

namespace IxroVo.CourseTablePlugin.Views
{
    /// <summary>
    /// CourseTableItem.xaml 的交互逻辑
    /// </summary>
    public partial class CourseTableItem : UserControl
    {
        /// <summary>
        /// Date of the first column (Monday). Every other day's date is this value plus an offset
        /// of 0 to 6 days.
        /// </summary>
        private DateTime startDate;
        /// <summary>
        /// Kept so that BtnOk_Click can add a newly saved slot and redraw one day without the
        /// caller passing the list again.
        /// </summary>
        private List<ClassTableModel> classTableList;
        /// <summary>
        ///     构造函数
        /// </summary>
        public CourseTableItem(string week, List<ClassTableModel> iList)
        {
            // Must run before the Create*Item calls, because they write to the named elements that
            // the XAML defines.
            this.InitializeComponent();
            // The text before the first '~' must be a date that Convert.ToDateTime can parse; if
            // it is empty or unparseable, construction throws. Text after the '~' is ignored, so
            // the end of the week always comes from startDate plus 6.
            startDate = Convert.ToDateTime(week.Split('~')[0]);
            this.classTableList = iList;
            // Each call fills the date header and both slots of one day from the same list. The
            // seven calls are independent of one another, so their order only matters for the
            // order of UI updates.
            CreateMondayItem(iList);
            CreateTuesdayItem(iList);
            CreateWednesdayItem(iList);
            CreateThursdayItem(iList);
            CreateFridayItem(iList);
            CreateSaturdayItem(iList);
            CreateSundayItem(iList);
        }

        /// <summary>
        ///     绑定数据
        /// </summary>
        public void ReLoadData(int week, List<ClassTableModel> iList)
        {
            // The list is replaced even when week is outside 1..7. In that case no day is redrawn,
            // but later saves use the new list.
            this.classTableList = iList;
            // Day numbers run from 1 (Monday) to 7 (Sunday), the same numbering the Create*Item
            // methods use for the Week field.
            switch (week)
            {
                case 1:
                    CreateMondayItem(iList);
                    break;
                case 2:
                    CreateTuesdayItem(iList);
                    break;
                case 3:
                    CreateWednesdayItem(iList);
                    break;
                case 4:
                    CreateThursdayItem(iList);
                    break;
                case 5:
                    CreateFridayItem(iList);
                    break;
                case 6:
                    CreateSaturdayItem(iList);
                    break;
                case 7:
                    CreateSundayItem(iList);
                    break;
            }
        }

        /// <summary>
        ///     绑定星期一
        /// </summary>
        private void CreateMondayItem(List<ClassTableModel> iList)
        {
            //星期
            this.txtMonday.Text = startDate.ToString("yyyy-MM-dd");
            // Used both to find this day's models (Week == 1) and to stamp placeholders, so that a
            // later save sends the right day back.
            int week = 1;
            // Offset 0 keeps the same shape as the other days: Tuesday uses 1, and so on up to
            // Sunday, which uses 6.
            DateTime date = startDate.AddDays(0);
            //上午
            ClassTableModel modAM =
                iList.FirstOrDefault(t => (t.Week == week && t.Period == "1"));
            // FirstOrDefault takes the first match, so if the list has two morning entries for
            // Monday, only the first is shown and edited.
            if (modAM == null)
            {
                // A placeholder sets no Id and no CoursewareId, so the checks below treat it as an
                // empty slot. Its CourseTime carries this day's date, which BtnOk_Click sends as
                // CourseDate when the slot is first saved.
                modAM = new ClassTableModel()
                {
                    CourseName = string.Empty,
                    Week = week,
                    Period = "1",
                    CourseTime = date
                };
                //隐藏删除与开始上课
                this.btnMondayMorningStart.Width = 0;
                this.btnMondayMorningDelete.Width = 0;
            }
            // The label and both courseware buttons share one model instance. An edit to the
            // model, such as BtnOk_Click setting CourseName or Id, is therefore seen by every
            // control of the slot.
            this.labMondayMorning.Text = modAM.CourseName;
            this.labMondayMorning.Tag = modAM;
            this.btnMondayMorningMakeCourseware.Tag = modAM;
            this.btnMondayMorningSelectCourseware.Tag = modAM;
            // A slot counts as scheduled only when its model has an Id. Scheduled slots show
            // Delete; Start is shown only if a courseware is also attached.
            if (modAM.Id != null)
            {
                // If an Id is present but CoursewareId is null, Start's width is not touched here,
                // so it keeps its value from XAML or from an earlier pass.
                if (modAM.CoursewareId != null)
                {
                    this.btnMondayMorningStart.Width = 40;
                    this.btnMondayMorningStart.Tag = modAM;
                }
                // A width of 40 shows the button and 0 hides it, so visibility is controlled
                // through Width rather than Visibility.
                this.btnMondayMorningDelete.Width = 40;
                this.btnMondayMorningDelete.Tag = modAM;
            }

            //下午
            ClassTableModel modPM =
                iList.FirstOrDefault(t => (t.Week == week && t.Period == "2"));
            // The afternoon slot uses Period "2" and the same rules as the morning slot with
            // Period "1". BtnOk_Click maps "1" to Morning and any other value to Afternoon.
            if (modPM == null)
            {
                modPM = new ClassTableModel()
                {
                    CourseName = string.Empty,
                    Week = week,
                    Period = "2",
                    CourseTime = date
                };
                //隐藏删除与开始上课
                this.btnMondayAfternoonStart.Width = 0;
                this.btnMondayAfternoonDelete.Width = 0;
            }
            this.labMondayAfternoon.Text = modPM.CourseName;
            this.labMondayAfternoon.Tag = modPM;
            this.btnMondayAfternoonMakeCourseware.Tag = modPM;
            this.btnMondayAfternoonSelectCourseware.Tag = modPM;
            if (modPM.Id != null)
            {
                if (modPM.CoursewareId != null)
                {
                    this.btnMondayAfternoonStart.Width = 40;
                    this.btnMondayAfternoonStart.Tag = modPM;
                }
                this.btnMondayAfternoonDelete.Width = 40;
                this.btnMondayAfternoonDelete.Tag = modPM;
            }

        }

        /// <summary>
        ///     绑定星期二
        /// </summary>
        private void CreateTuesdayItem(List<ClassTableModel> iList)
        {
            //星期
            this.txtTuesday.Text = startDate.AddDays(1).ToString("yyyy-MM-dd");
            // Tuesday is day 2 and startDate plus 1 day. The rest of the method repeats Monday's
            // rules for both slots.
            int week = 2;
            DateTime date = startDate.AddDays(1);
            //上午
            ClassTableModel modAM =
                iList.FirstOrDefault(t => (t.Week == week && t.Period == "1"));
            // Each call builds a new placeholder, so the placeholder shown after a redraw is a
            // different object from the one shown before it.
            if (modAM == null)
            {
                modAM = new ClassTableModel()
                {
                    CourseName = string.Empty,
                    Week = week,
                    Period = "1",
                    CourseTime = date
                };
                //隐藏删除与开始上课
                this.btnTuesdayMorningStart.Width = 0;
                this.btnTuesdayMorningDelete.Width = 0;
            }
            this.labTuesdayMorning.Text = modAM.CourseName;
            this.labTuesdayMorning.Tag = modAM;
            this.btnTuesdayMorningMakeCourseware.Tag = modAM;
            this.btnTuesdayMorningSelectCourseware.Tag = modAM;
            // The model that the Delete and Start buttons carry is the one found in the list, so a
            // delete handler receives the same instance the list holds.
            if (modAM.Id != null)
            {
                if (modAM.CoursewareId != null)
                {
                    this.btnTuesdayMorningStart.Width = 40;
                    this.btnTuesdayMorningStart.Tag = modAM;
                }
                this.btnTuesdayMorningDelete.Width = 40;
                this.btnTuesdayMorningDelete.Tag = modAM;
            }
            //下午
            ClassTableModel modPM =
                iList.FirstOrDefault(t => (t.Week == week && t.Period == "2"));
            if (modPM == null)
            {
                modPM = new ClassTableModel()
                {
                    CourseName = string.Empty,
                    Week = week,
                    Period = "2",
                    CourseTime = date
                };
                //隐藏删除与开始上课
                this.btnTuesdayAfternoonStart.Width = 0;
                this.btnTuesdayAfternoonDelete.Width = 0;
            }
            this.labTuesdayAfternoon.Text = modPM.CourseName;
            this.labTuesdayAfternoon.Tag = modPM;
            this.btnTuesdayAfternoonMakeCourseware.Tag = modPM;
            this.btnTuesdayAfternoonSelectCourseware.Tag = modPM;
            if (modPM.Id != null)
            {
                if (modPM.CoursewareId != null)
                {
                    this.btnTuesdayAfternoonStart.Width = 40;
                    this.btnTuesdayAfternoonStart.Tag = modPM;
                }
                this.btnTuesdayAfternoonDelete.Width = 40;
                this.btnTuesdayAfternoonDelete.Tag = modPM;
            }
        }

        /// <summary>
        ///     绑定星期三
        /// </summary>
        private void CreateWednesdayItem(List<ClassTableModel> iList)
        {
            //星期
            this.txtWednesday.Text = startDate.AddDays(2).ToString("yyyy-MM-dd");
            // Wednesday is day 3 and startDate plus 2 days, with the same slot rules.
            int week = 3;
            DateTime date = startDate.AddDays(2);
            //上午
            ClassTableModel modAM =
                iList.FirstOrDefault(t => (t.Week == week && t.Period == "1"));
            if (modAM == null)
            {
                modAM = new ClassTableModel()
                {
                    CourseName = string.Empty,
                    Week = week,
                    Period = "1",
                    CourseTime = date
                };
                //隐藏删除与开始上课
                this.btnWednesdayMorningStart.Width = 0;
                this.btnWednesdayMorningDelete.Width = 0;
            }
            this.labWednesdayMorning.Text = modAM.CourseName;
            this.labWednesdayMorning.Tag = modAM;
            this.btnWednesdayMorningMakeCourseware.Tag = modAM;
            this.btnWednesdayMorningSelectCourseware.Tag = modAM;
            // Start is shown only when both Id and CoursewareId are present. A slot with
            // courseware but no Id shows neither Start nor Delete from this code.
            if (modAM.Id != null)
            {
                if (modAM.CoursewareId != null)
                {
                    this.btnWednesdayMorningStart.Width = 40;
                    this.btnWednesdayMorningStart.Tag = modAM;
                }
                this.btnWednesdayMorningDelete.Width = 40;
                this.btnWednesdayMorningDelete.Tag = modAM;
            }
            //下午
            ClassTableModel modPM =
                iList.FirstOrDefault(t => (t.Week == week && t.Period == "2"));
            if (modPM == null)
            {
                modPM = new ClassTableModel()
                {
                    CourseName = string.Empty,
                    Week = week,
                    Period = "2",
                    CourseTime = date
                };
                //隐藏删除与开始上课
                this.btnWednesdayAfternoonStart.Width = 0;
                this.btnWednesdayAfternoonDelete.Width = 0;
            }
            this.labWednesdayAfternoon.Text = modPM.CourseName;
            this.labWednesdayAfternoon.Tag = modPM;
            this.btnWednesdayAfternoonMakeCourseware.Tag = modPM;
            this.btnWednesdayAfternoonSelectCourseware.Tag = modPM;
            if (modPM.Id != null)
            {
                if (modPM.CoursewareId != null)
                {
                    this.btnWednesdayAfternoonStart.Width = 40;
                    this.btnWednesdayAfternoonStart.Tag = modPM;
                }
                this.btnWednesdayAfternoonDelete.Width = 40;
                this.btnWednesdayAfternoonDelete.Tag = modPM;
            }
        }

        /// <summary>
        ///     绑定星期四
        /// </summary>
        private void CreateThursdayItem(List<ClassTableModel> iList)
        {
            //星期
            this.txtThursday.Text = startDate.AddDays(3).ToString("yyyy-MM-dd");
            // Thursday is day 4 and startDate plus 3 days. For a week starting on date D, the
            // header shows D+3 in yyyy-MM-dd form.
            int week = 4;
            DateTime date = startDate.AddDays(3);
            //上午
            ClassTableModel modAM =
                iList.FirstOrDefault(t => (t.Week == week && t.Period == "1"));
            if (modAM == null)
            {
                modAM = new ClassTableModel()
                {
                    CourseName = string.Empty,
                    Week = week,
                    Period = "1",
                    CourseTime = date
                };
                //隐藏删除与开始上课
                this.btnThursdayMorningStart.Width = 0;
                this.btnThursdayMorningDelete.Width = 0;
            }
            this.labThursdayMorning.Text = modAM.CourseName;
            this.labThursdayMorning.Tag = modAM;
            this.btnThursdayMorningMakeCourseware.Tag = modAM;
            this.btnThursdayMorningSelectCourseware.Tag = modAM;
            if (modAM.Id != null)
            {
                if (modAM.CoursewareId != null)
                {
                    this.btnThursdayMorningStart.Width = 40;
                    this.btnThursdayMorningStart.Tag = modAM;
                }
                this.btnThursdayMorningDelete.Width = 40;
                this.btnThursdayMorningDelete.Tag = modAM;
            }
            //下午
            ClassTableModel modPM =
                iList.FirstOrDefault(t => (t.Week == week && t.Period == "2"));
            if (modPM == null)
            {
                modPM = new ClassTableModel()
                {
                    CourseName = string.Empty,
                    Week = week,
                    Period = "2",
                    CourseTime = date
                };
                //隐藏删除与开始上课
                this.btnThursdayAfternoonStart.Width = 0;
                this.btnThursdayAfternoonDelete.Width = 0;
            }
            this.labThursdayAfternoon.Text = modPM.CourseName;
            this.labThursdayAfternoon.Tag = modPM;
            this.btnThursdayAfternoonMakeCourseware.Tag = modPM;
            this.btnThursdayAfternoonSelectCourseware.Tag = modPM;
            if (modPM.Id != null)
            {
                if (modPM.CoursewareId != null)
                {
                    this.btnThursdayAfternoonStart.Width = 40;
                    this.btnThursdayAfternoonStart.Tag = modPM;
                }
                this.btnThursdayAfternoonDelete.Width = 40;
                this.btnThursdayAfternoonDelete.Tag = modPM;
            }
        }

        /// <summary>
        ///     绑定星期五
        /// </summary>
        private void CreateFridayItem(List<ClassTableModel> iList)
        {
            //星期
            this.txtFriday.Text = startDate.AddDays(4).ToString("yyyy-MM-dd");
            // Friday is day 5 and startDate plus 4 days, with the same slot rules.
            int week = 5;
            DateTime date = startDate.AddDays(4);
            //上午
            ClassTableModel modAM =
                iList.FirstOrDefault(t => (t.Week == week && t.Period == "1"));
            if (modAM == null)
            {
                modAM = new ClassTableModel()
                {
                    CourseName = string.Empty,
                    Week = week,
                    Period = "1",
                    CourseTime = date
                };
                //隐藏删除与开始上课
                this.btnFridayMorningStart.Width = 0;
                this.btnFridayMorningDelete.Width = 0;
            }
            this.labFridayMorning.Text = modAM.CourseName;
            this.labFridayMorning.Tag = modAM;
            this.btnFridayMorningMakeCourseware.Tag = modAM;
            this.btnFridayMorningSelectCourseware.Tag = modAM;
            if (modAM.Id != null)
            {
                if (modAM.CoursewareId != null)
                {
                    this.btnFridayMorningStart.Width = 40;
                    this.btnFridayMorningStart.Tag = modAM;
                }
                this.btnFridayMorningDelete.Width = 40;
                this.btnFridayMorningDelete.Tag = modAM;
            }
            //下午
            ClassTableModel modPM =
                iList.FirstOrDefault(t => (t.Week == week && t.Period == "2"));
            if (modPM == null)
            {
                modPM = new ClassTableModel()
                {
                    CourseName = string.Empty,
                    Week = week,
                    Period = "2",
                    CourseTime = date
                };
                //隐藏删除与开始上课
                this.btnFridayAfternoonStart.Width = 0;
                this.btnFridayAfternoonDelete.Width = 0;
            }
            this.labFridayAfternoon.Text = modPM.CourseName;
            this.labFridayAfternoon.Tag = modPM;
            this.btnFridayAfternoonMakeCourseware.Tag = modPM;
            this.btnFridayAfternoonSelectCourseware.Tag = modPM;
            if (modPM.Id != null)
            {
                if (modPM.CoursewareId != null)
                {
                    this.btnFridayAfternoonStart.Width = 40;
                    this.btnFridayAfternoonStart.Tag = modPM;
                }
                this.btnFridayAfternoonDelete.Width = 40;
                this.btnFridayAfternoonDelete.Tag = modPM;
            }
        }

        /// <summary>
        ///     绑定星期六
        /// </summary>
        private void CreateSaturdayItem(List<ClassTableModel> iList)
        {
            //日期
            this.txtSaturday.Text = startDate.AddDays(5).ToString("yyyy-MM-dd");
            // Saturday is day 6 and startDate plus 5 days, with the same slot rules.
            int week = 6;
            DateTime date = startDate.AddDays(5);
            //上午
            ClassTableModel modAM =
                iList.FirstOrDefault(t => (t.Week == week && t.Period == "1"));
            if (modAM == null)
            {
                modAM = new ClassTableModel()
                {
                    CourseName = string.Empty,
                    Week = week,
                    Period = "1",
                    CourseTime = date
                };
                //隐藏删除与开始上课
                this.btnSaturdayMorningStart.Width = 0;
                this.btnSaturdayMorningDelete.Width = 0;
            }
            this.labSaturdayMorning.Text = modAM.CourseName;
            this.labSaturdayMorning.Tag = modAM;
            this.btnSaturdayMorningMakeCourseware.Tag = modAM;
            this.btnSaturdayMorningSelectCourseware.Tag = modAM;
            if (modAM.Id != null)
            {
                if (modAM.CoursewareId != null)
                {
                    this.btnSaturdayMorningStart.Width = 40;
                    this.btnSaturdayMorningStart.Tag = modAM;
                }
                this.btnSaturdayMorningDelete.Width = 40;
                this.btnSaturdayMorningDelete.Tag = modAM;
            }
            //下午
            ClassTableModel modPM =
                iList.FirstOrDefault(t => (t.Week == week && t.Period == "2"));
            if (modPM == null)
            {
                modPM = new ClassTableModel()
                {
                    CourseName = string.Empty,
                    Week = week,
                    Period = "2",
                    CourseTime = date
                };
                //隐藏删除与开始上课
                this.btnSaturdayAfternoonStart.Width = 0;
                this.btnSaturdayAfternoonDelete.Width = 0;
            }
            this.labSaturdayAfternoon.Text = modPM.CourseName;
            this.labSaturdayAfternoon.Tag = modPM;
            this.btnSaturdayAfternoonMakeCourseware.Tag = modPM;
            this.btnSaturdayAfternoonSelectCourseware.Tag = modPM;
            if (modPM.Id != null)
            {
                if (modPM.CoursewareId != null)
                {
                    this.btnSaturdayAfternoonStart.Width = 40;
                    this.btnSaturdayAfternoonStart.Tag = modPM;
                }
                this.btnSaturdayAfternoonDelete.Width = 40;
                this.btnSaturdayAfternoonDelete.Tag = modPM;
            }
        }

        /// <summary>
        ///     绑定星期天
        /// </summary>
        private void CreateSundayItem(List<ClassTableModel> iList)
        {
            //星期
            this.txtSunday.Text = startDate.AddDays(6).ToString("yyyy-MM-dd");
            // Sunday is day 7 and startDate plus 6 days. This is the last column, so the week
            // shown always spans exactly seven days from the parsed start date.
            int week = 7;
            DateTime date = startDate.AddDays(6);
            //上午
            ClassTableModel modAM =
                iList.FirstOrDefault(t => (t.Week == week && t.Period == "1"));
            if (modAM == null)
            {
                modAM = new ClassTableModel()
                {
                    CourseName = string.Empty,
                    Week = week,
                    Period = "1",
                    CourseTime = date
                };
                //隐藏删除与开始上课
                this.btnSundayMorningStart.Width = 0;
                this.btnSundayMorningDelete.Width = 0;
            }
            this.labSundayMorning.Text = modAM.CourseName;
            this.labSundayMorning.Tag = modAM;
            this.btnSundayMorningMakeCourseware.Tag = modAM;
            this.btnSundayMorningSelectCourseware.Tag = modAM;
            if (modAM.Id != null)
            {
                if (modAM.CoursewareId != null)
                {
                    this.btnSundayMorningStart.Width = 40;
                    this.btnSundayMorningStart.Tag = modAM;
                }
                this.btnSundayMorningDelete.Width = 40;
                this.btnSundayMorningDelete.Tag = modAM;
            }
            //下午
            ClassTableModel modPM =
                iList.FirstOrDefault(t => (t.Week == week && t.Period == "2"));
            // As on the other days, when no afternoon entry exists both Start and Delete are
            // hidden by setting Width to 0, while the Make and Select courseware buttons stay
            // usable on the placeholder.
            if (modPM == null)
            {
                modPM = new ClassTableModel()
                {
                    CourseName = string.Empty,
                    Week = week,
                    Period = "2",
                    CourseTime = date
                };
                //隐藏删除与开始上课
                this.btnSundayAfternoonStart.Width = 0;
                this.btnSundayAfternoonDelete.Width = 0;
            }
            this.labSundayAfternoon.Text = modPM.CourseName;
            this.labSundayAfternoon.Tag = modPM;
            this.btnSundayAfternoonMakeCourseware.Tag = modPM;
            this.btnSundayAfternoonSelectCourseware.Tag = modPM;
            if (modPM.Id != null)
            {
                if (modPM.CoursewareId != null)
                {
                    this.btnSundayAfternoonStart.Width = 40;
                    this.btnSundayAfternoonStart.Tag = modPM;
                }
                this.btnSundayAfternoonDelete.Width = 40;
                this.btnSundayAfternoonDelete.Tag = modPM;
            }
        }

        /// <summary>
        ///     定义普通查看课件详情事件
        /// </summary>
        public event ShowCoursewareDetailHandler ShowCoursewareDetail;

        /// <summary>
        /// Handles a click on a slot's display area. A slot with courseware raises
        /// ShowCoursewareDetail, a scheduled slot without courseware switches its text box into
        /// edit mode, and an empty slot does nothing here, because txt_MouseLeftButtonDown handles
        /// that case.
        /// </summary>
        private void lab_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With as, a sender of another type gives null, and the next line then throws. The
            // handler must only be wired to a ScrollViewer whose Tag holds a ClassTableModel.
            ScrollViewer sv = sender as ScrollViewer;
            ClassTableModel mod = (ClassTableModel) sv.Tag;
            if (mod.CoursewareId != null)
            {
                if (ShowCoursewareDetail!= null)
                {
                    // Subscribers receive the whole slot model, not just an id, so they can read
                    // CoursewareId, Week, Period and CourseTime from it.
                    ShowCoursewareDetail(this, sv.Tag);
                }
            }
            else
            {
                // Editing is unlocked only for slots that already exist on the server. Because of
                // the courseware check above, a slot with courseware can only be viewed from here,
                // not renamed.
                if (mod.Id != null)
                {
                    // The handler is attached inside the control template, so TemplatedParent is
                    // the IxroVoTextBox that owns this part.
                    IxroVoTextBox txt = (IxroVoTextBox) sv.TemplatedParent;
                    txt.IsReadOnly = false;
                    txt.IsShowLength = true;
                }
            }
        }

        /// <summary>
        /// The second argument carries the model object taken from the clicked element's Tag, so
        /// subscribers must cast it to ClassTableModel.
        /// </summary>
        public delegate void ShowCoursewareDetailHandler(
            object sender,
            object iId);

        /// <summary>
        ///     定义制作课件事件
        /// </summary>
        public event MakeCoursewareHandler MakeCourseware;

        /// <summary>
        /// Raised for both existing slots and placeholders, since the Make button gets its Tag on
        /// every pass. A subscriber may therefore receive a model whose Id is null.
        /// </summary>
        private void BtnMakeCourseware_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // Checking for null first means a click with no subscriber does nothing instead of
            // throwing.
            if (MakeCourseware != null)
            {
                MakeCourseware(this, btn.Tag);
            }
        }

        /// <summary>
        ///     定义选择课件事件
        /// </summary>
        public event SelectCoursewareHandler SelectCourseware;

        /// <summary>
        /// Like BtnMakeCourseware_Click, this passes the slot model through unchanged. Whatever a
        /// subscriber changes on the model is not shown until that day is redrawn.
        /// </summary>
        private void BtnSelectCourseware_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (SelectCourseware != null)
            {
                SelectCourseware(this, btn.Tag);
            }
        }

        /// <summary>
        /// Same shape as the other handlers: the sender is this control and the second argument is
        /// the slot model.
        /// </summary>
        public delegate void MakeCoursewareHandler(object sender, object iId);

        public delegate void SelectCoursewareHandler(object sender,
            object iId);

        /// <summary>
        ///     定义删除课程安排事件
        /// </summary>
        public event DeleteCourseTableHandler DeleteCourseTable;

        /// <summary>
        /// The Delete button is visible only for slots with an Id, so subscribers normally receive
        /// a scheduled model. Removing it from the list and redrawing is left to the subscriber.
        /// </summary>
        private void BtnDeleteCourseTable_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (DeleteCourseTable != null)
            {
                DeleteCourseTable(this, btn.Tag);
            }
        }

        /// <summary>
        /// The object argument is the ClassTableModel stored in the Delete button's Tag.
        /// </summary>
        public delegate void DeleteCourseTableHandler(
            object sender,
            object iId);

        /// <summary>
        ///     定义开始上课事件
        /// </summary>
        public event EjStartHandler EjStart;

        /// <summary>
        /// Start is visible only when both Id and CoursewareId are present, so the model passed on
        /// has both set.
        /// </summary>
        private void BtnStart_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (EjStart != null)
            {
                EjStart(this, btn.Tag);
            }
        }

        /// <summary>
        /// The sender is this control and the second argument is the slot model from the Start
        /// button's Tag.
        /// </summary>
        public delegate void EjStartHandler(object sender, object iId);

        /// <summary>
        ///     课程确定事件
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The OK button sits inside the text box's template, so its TemplatedParent is the
            // text box being edited. Its Tag is expected to hold the slot model.
            IxroVoButton strip = (IxroVoButton) sender;
            ClassTableModel mod = (ClassTableModel) strip.Tag;
            IxroVoTextBox txt = (IxroVoTextBox) strip.TemplatedParent;
            // Empty or whitespace-only names are rejected with a message taken from application
            // resources, and nothing is sent.
            if (string.IsNullOrWhiteSpace(txt.Text))
            {
                IxroVoMessageBox.Show(Application.Current.Resources["InputActivityName"].ToString());
                return;
            }
            // The name is trimmed and written to the shared model before the request, so both the
            // update and the add send the trimmed text.
            mod.CourseName = txt.Text.Trim();
            //开始保存
            try
            {
                // Builds the request from the slot model plus the current teacher and class in
                // ConfigBase. CurrentClass must be set, otherwise reading ClassId throws, which
                // the catch below turns into the save-failed message.
                AddCourseTableModel course = new AddCourseTableModel();
                course.CourseDate = mod.CourseTime;
                course.CourseName = mod.CourseName;
                // Period "1" maps to Morning and every other value, including "2", maps to
                // Afternoon.
                course.Nood = mod.Period == "1" ? E_Nood.Morning : E_Nood.Afternoon;
                course.TeacherId = ConfigBase.TeacherId;
                course.ClassId = ConfigBase.CurrentClass.ClassId;
                // An Id means the slot already exists, so it is updated under the same Id. Without
                // an Id, a new one is created client-side and the slot is added.
                if (mod.Id != null)
                {
                    //修改
                    course.CourseTableId = mod.Id;
                    // A null result is treated as failure and anything else as success. Exceptions
                    // from the call go to the catch block.
                    var back = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl,
                        APIMethod.UpdateCourseTable,
                        JsonHelper.ToJson(course),
                        null,
                        APIMethod.GetCourseTable);
                    if (back != null)
                    {
                        //修改成功
                        txt.IsReadOnly = true;
                        // Leaves edit mode, then redraws only this slot's day. The model is the
                        // instance held in the list, so the new name shows without touching the
                        // list.
                        txt.IsShowLength = false;
                        //更新课表
                        ReLoadData(mod.Week, this.classTableList);
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["SaveCourseTableFail"].ToString());
                    }
                }
                else
                {
                    //新增
                    course.CourseTableId = Guid.NewGuid().ToString();
                    // The new GUID is written to mod.Id only after the call succeeds, so a failed
                    // add leaves the slot unscheduled and a retry generates a fresh id.
                    var back = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl,
                        APIMethod.AddCourseTable,
                        JsonHelper.ToJson(course),
                        null,
                        APIMethod.GetCourseTable);
                    if (back != null)
                    {
                        //新增成功
                        mod.Id = course.CourseTableId;
                        txt.IsReadOnly = true;
                        txt.IsShowLength = false;
                        // This appends to the list shared with the constructor or the last
                        // ReLoadData, so the caller's list also gains the entry if it passed the
                        // same instance.
                        this.classTableList.Add(mod);
                        ReLoadData(mod.Week, this.classTableList);
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["SaveCourseTableFail"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in building or sending the request ends here. The user sees the
                // same message as for a null result, and the exception is logged with this type.
                IxroVoMessageBox.Show(Application.Current.Resources["SaveCourseTableFail"].ToString());
                LogHelper.Error(this.GetType(), ex);
            }

        }

        /// <summary>
        ///     课程取消事件
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Like BtnOk_Click, this finds the slot model through the button's Tag and the text
            // box through TemplatedParent.
            IxroVoButton strip = (IxroVoButton) sender;
            ClassTableModel mod = (ClassTableModel) strip.Tag;
            IxroVoTextBox txt = (IxroVoTextBox) strip.TemplatedParent;
            // Returns the box to read-only and hides the length display, undoing what the click
            // handlers turned on.
            txt.IsReadOnly = true;
            txt.IsShowLength = false;
            // Restores the text from the model, so text typed but not saved is dropped.
            txt.Text = mod.CourseName;
        }

        /// <summary>
        /// 点击文本框事件
        /// </summary>
        private void txt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The cast requires the sender to be a TextBlock whose Tag holds a slot model. Any
            // other sender throws.
            TextBlock txt = (TextBlock) sender;
            ClassTableModel mod = (ClassTableModel) txt.Tag;
            //没有课程安排
            if (mod.Id == null)
            {
                // Only slots without an Id open for editing here. Scheduled slots are opened
                // through lab_MouseLeftButtonDown, which also checks for attached courseware.
                IxroVoTextBox ejtxt = (IxroVoTextBox) txt.TemplatedParent;
                ejtxt.IsReadOnly = false;
                ejtxt.IsShowLength = true;
            }
        }
    }
}
