/*
 * Runs a courseware editing window bound to one view model, opened in one of three modes chosen by
 * constructor: new, edit by courseware id, or tied to a class table item. Both overloads chain to
 * the parameterless constructor first, so the view model is already the DataContext and flagged as
 * new before they adjust it. Save completion is reported through a hand-written event whose
 * handlers are combined into a private delegate field and invoked by OnSaveCompleted.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxroVo.SharePluginLibrary.ViewModels;
using IxroVo.SharePluginLibrary.Models;

namespace IxroVo.SharePluginLibrary.Views
{
    /// <summary>
    /// CoursewareEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CoursewareEditWindow : Window
    {
        /// <summary>
        /// Created by the field initializer, so it exists before any constructor body runs; all
        /// three constructors change this same instance.
        /// </summary>
        CoursewareEditViewModel vm = new CoursewareEditViewModel();

        public CoursewareEditWindow()
        {
            InitializeComponent();

            vm.IsNew = true;

            this.DataContext = vm;
        }


        /// <summary>
        /// 课件编辑
        /// </summary>
        /// <param name="iCoursewareId"></param>
        public CoursewareEditWindow(String iCoursewareId)
            : this()
        {
            // Overrides the IsNew = true already set by the chained parameterless constructor.
            vm.IsNew = false;
            vm.SelectedCourseModel.CoursewareId = iCoursewareId;
        }

        /// <summary>
        /// 课堂评论
        /// </summary>
        /// <param name="iCourseTalbeItem"></param>
        public CoursewareEditWindow(ClassTableModel iCourseTalbeItem)
            : this()
        {
            // IsNew stays true here, so a class table item opens as a new entry rather than an
            // edit.
            vm.CourseTableItem = iCourseTalbeItem;
        }

        #region 保存成功事件
        /// <summary>
        /// 保存课程完成事件
        /// </summary>
        /// <param name="sender"></param>
        public delegate void SaveCompletedHandler(object sender);

        /// <summary>
        /// Holds the combined handler list; null means no handlers are attached.
        /// </summary>
        private SaveCompletedHandler tu = null;//c# 事件用法很简单，首先要声明一个委托变量
        public event SaveCompletedHandler SaveCompleted //定义事件，自己取一个合适的事件名称
        {
            //事件的add方法
            add
            {
                //线程安全的委托变量赋值运算
                SaveCompletedHandler current = tu;
                SaveCompletedHandler comparand, updated;
                // Retries until no other thread changed tu between the read and the swap:
                // CompareExchange returns the value it found, and updated is stored only when that
                // equals comparand.
                do
                {
                    comparand = current;
                    updated = (SaveCompletedHandler)Delegate.Combine(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange<SaveCompletedHandler>(ref tu, updated, comparand);
                } while (current != comparand);
            }

            //事件的remove方法
            remove
            {
                SaveCompletedHandler current = tu;
                SaveCompletedHandler comparand, updated;
                do
                {
                    comparand = current;
                    // Delegate.Remove yields null once the last handler is removed, which returns
                    // tu to its empty state.
                    updated = (SaveCompletedHandler)Delegate.Remove(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange<SaveCompletedHandler>(ref tu, updated, comparand);
                } while (current != comparand);
            }
        }

        //事件是对委托的一个特殊包装，类外无法对事件进行实例化，甚至是赋值的操作，其只可能出现在
        //赋值或撤销在自身类中被实例化的委托，使用+=,-=运算符，或是对事件进行调用
        public void OnSaveCompleted()
        {
            // Skipping the call when null avoids a NullReferenceException when no handler is
            // attached; each handler gets this window as sender.
            if (tu != null)
            {
                tu(this);  //事件触发
            }
        }
        #endregion
    }
}
