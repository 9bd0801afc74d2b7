/*
 * Binds the window to its own EditOpusSetWindowViewModel. The parameterless constructor is for a
 * new set. The other constructor chains to it first, so InitializeComponent and the DataContext
 * are in place before the view model is filled. ActivityId stays on the window, not in the view
 * model.
 */
using IxroVo.OpusSetPlugin.ViewModels;
using System.Windows;

namespace IxroVo.OpusSetPlugin.Views
{
    /// <summary>
    /// 新建或编辑作品集
    /// </summary>
    public partial class EditOpusSetWindow : Window
    {
        EditOpusSetWindowViewModel vm = new EditOpusSetWindowViewModel();

        /// <summary>
        /// 关联的活动Id，空为不关联
        /// </summary>
        public string ActivityId { get; set; }

        public EditOpusSetWindow()
        {
            InitializeComponent();
            this.DataContext = vm;
        }

        /// <summary>
        /// 编辑已有的作品集
        /// </summary>
        public EditOpusSetWindow(string bookId, string bookName, string typeName, string intro, string activityId) : this()
        {
            vm.WorkbookId = bookId;
            vm.WorkbookName = bookName;
            vm.TypeName = typeName;
            vm.Desription = intro;
            this.ActivityId = activityId;
        }
    }
}
