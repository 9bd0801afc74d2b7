using System;
using System.Windows.Threading;
using System.IO;
using IxroVo.CoreLibrary.Models;
using Growing.AuthorwareCenter.Views;
using System.Threading;

namespace IxroVo.CoreLibrary.CoreBase
{
	/// <summary>
	/// 程序基础信息配置
	/// </summary>
	public static class ConfigBase
	{
		#region 应用程序的主要配置
		/// <summary>
		/// 应用程序主平台的名称
		/// </summary>
		public static string PlatName = "在成长幼儿园平台";
		/// <summary>
		/// 本地ini文件是否加密(加密后不可读）
		/// </summary>
		public static bool IsEncrypt = false;
		/// <summary>
		/// 登录应用程序ini文件的路径：%appdata%\在成长幼儿园平台\UserInfo.ini
		/// </summary>
		public static string AppUserInfoIniFilePath = string.Format("{0}\\{1}\\UserInfo.ini", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), PlatName);
		/// <summary>
		/// 上传数据缓存的目录
		/// </summary>
		public static string UploadDataDirectory = string.Format(@"{0}\{1}\Upload\UploadData\", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), PlatName);
		/// <summary>
		/// 上传文件缓存的目录
		/// </summary>
		public static string UploadFileDirectory= string.Format(@"{0}\{1}\Upload\UploadFile\", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), PlatName); 
		/// <summary>
		///  下载请求数据的目录(本地缓存)
		///  DownloadDataDirectory\accounts\_
		/// </summary>
		public static string DownloadDataDirectory = string.Format(@"{0}\{1}\DownloadData\", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), PlatName);
		/// <summary>
		/// 授权码目录
		/// </summary>
		public static string AuthenticationDirectory = string.Format(@"{0}\{1}\", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), PlatName);
		/// <summary>
		/// 课本页面截图目录
		/// </summary>
		public static string DrawbookPageDirectory = string.Format(@"{0}\{1}\DrawbookPage\", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), PlatName);
		/// <summary>
		/// 缓存的根目录（可在系统设置中更改），缓存目录为：CacheRootPath\在成长幼儿园平台\
		/// </summary>
		public static string CacheRootPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
		/// <summary>
		/// 接口数据缓存的目录
		/// CacheDataDirectory\accounts\_
		/// </summary>
		public static string CacheDataDirectory = string.Format(@"{0}\{1}\CacheData\", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), PlatName);
		/// <summary>
		/// 网络文件缓存的目录
		/// </summary>
		public static string AppCacheDirectory = string.Format(@"{0}\{1}\AppCache\", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), PlatName);
		/// <summary>
		/// 拍照、录像的保存目录
		/// </summary>
		public static string CaptureDirectory = string.Format(@"{0}\{1}\Capture\", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), PlatName);
		/// <summary>
		/// 涂鸦板图片的保存目录
		/// GraffitiboardDirectory\accounts\_
		/// </summary>
		public static string GraffitiboardDirectory = string.Format(@"{0}\{1}\Graffitiboard\", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), PlatName);
		/// <summary>
		/// 离线课件的目录
		/// OfflineCoursewareDirectory\系列Id\CacheData\课件Id.data
		/// </summary>
		public static string OfflineCoursewareDirectory = string.Format(@"{0}\{1}\OfflineCourseware\", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), PlatName);
		/// <summary>
		/// 列表每页加载的条数
		/// </summary>
		public static int OnePageCount = 20;
		#endregion

		#region 教师通用资源拖放的文件过滤格式
		/// <summary>
		/// 课件资源过滤格式
		/// </summary>
		public static string CoursewareResFilter = "课件资源(*.jpg;*.png;*.bmp;*.jpeg;*.avi;*.mpg;*.3gp;*.mov;*.flv;*.mp4;*.wmv;*.mp3;*wav;*.MIDI;*.swf)|*.jpg;*.png;*.bmp;*.jpeg;*.avi;*.mpg;*.3gp;*.mov;*.flv;*.mp4;*.wmv;*.mp3;*wav;*.MIDI;*.swf";
		/// <summary>
		/// 文档文件格式
		/// </summary>
		public static string DocFilter = "文档文件(*.doc;*.ppt;*.xls;*.docx;*.pptx;*.xlsx;*.txt;)|*.doc;*.ppt;*.xls;*.docx;*.pptx;*.xlsx;*.txt";
		/// <summary>
		/// 图片格式
		/// </summary>
		public static string ImageFilter = "图片文件(*.jpg;*.png;*.bmp;*.jpeg)|*.jpg;*.png;*.bmp;*.jpeg";
		/// <summary>
		/// 视频文件格式
		/// </summary>
		public static string VideoFilter = "视频文件(*.avi;*.mpg;*.3gp;*.mov;*.flv;*.mp4;*.wmv)|*.avi;*.mpg;*.3gp;*.mov;*.flv;*.mp4;*.wmv";
		/// <summary>
		/// 音频文件格式
		/// </summary>
		public static string SoundFilter = "音频文件(*.mp3;*wav;*.MIDI)|*.mp3;*wav;*.MIDI";
		/// <summary>
		/// Flash文件格式
		/// </summary>
		public static string FlashFilter = "flash文件(*.swf)|*.swf";
		/// <summary>
		/// 软件安装文件格式
		/// </summary>
		public static string SoftFilter = "软件及安装包(*.exe;*.msi)|*.exe;*.msi";

		#endregion

		#region 作者书积木的命令执行
		/// <summary>
		/// 启动作者
		/// </summary>
		/// <param name="type">类型：0编辑，1播放，2新增</param>
		/// <param name="coursewareId">课件Id</param>
		/// <param name="owner">所属窗体</param>
		public static void StartAuthorware(int type, string coursewareId,System.Windows.Window owner)
		{
			// Only 0 (edit), 1 (play) and 2 (add) are handled; any other value opens nothing and
			// returns silently.
			if (type == 0)
			{
				// Calling this again while an editor is open replaces the field with the new
				// window; the first window's Closed handler still activates the owner but only
				// clears the field if it still points to that window.
				EditCoursewareWindow = new MainWindow(Growing.AuthorwareCenter.Models.OpenModes.EditCourseware, coursewareId,ConfigBase.UserId,ConfigBase.UserAccount,ConfigBase.SchoolId, ConfigBase.JWTToken);
				// The handler uses the sender as the closing window, so it does not rely on the
				// field still pointing to this window when it closes.
				EditCoursewareWindow.Closed += (sender, e) =>
				{
					// Closing the window returns focus to the owner, so the owner must still be
					// alive when the child closes.
					((System.Windows.Window)sender).Owner.Activate();
					// Clearing the field lets the closed window be collected and marks that no
					// editor is open.
					if (ReferenceEquals(EditCoursewareWindow, sender)) EditCoursewareWindow = null;
				};
				// The owner is set before Show so the child stays above the owner window and is
				// minimized along with it.
				EditCoursewareWindow.Owner = owner;
				EditCoursewareWindow.Show();
			}
			else if (type == 1)
			{
				// The player gets the same identity and token as the editor; the token in effect
				// at open time is passed once and is not refreshed afterwards.
				PlayCoursewareWindow = new PlayerWindow(coursewareId, ConfigBase.UserId, ConfigBase.UserAccount, ConfigBase.SchoolId, ConfigBase.JWTToken);
				PlayCoursewareWindow.Closed += (sender, e) =>
				{
					((System.Windows.Window)sender).Owner.Activate();
					if (ReferenceEquals(PlayCoursewareWindow, sender)) PlayCoursewareWindow = null;
				};
				PlayCoursewareWindow.Owner = owner;
				PlayCoursewareWindow.Show();
			}
			else if (type == 2)
			{
				// Mode 2 uses the same editor field as mode 0, so an open edit window and an add
				// window share one slot.
				EditCoursewareWindow = new MainWindow(Growing.AuthorwareCenter.Models.OpenModes.AddCourseware, coursewareId, ConfigBase.UserId, ConfigBase.UserAccount, ConfigBase.SchoolId, ConfigBase.JWTToken);
				EditCoursewareWindow.Closed += (sender, e) =>
				{
					((System.Windows.Window)sender).Owner.Activate();
					if (ReferenceEquals(EditCoursewareWindow, sender)) EditCoursewareWindow = null;
				};
				EditCoursewareWindow.Owner = owner;
				EditCoursewareWindow.Show();
			}
		}
		#endregion

		#region 学年学期信息
		/// <summary>
		/// 当前学年Id
		/// </summary>
		public static string CurrentYearId;
		/// <summary>
		/// 当前学年名称
		/// </summary>
		public static string CurrentYearName;
		/// <summary>
		/// 当前学年开始日前
		/// </summary>
		public static DateTime CurrentYearStartDate;
		/// <summary>
		/// 当前学年结束日期
		/// </summary>
		public static DateTime CurrentYearEndDate;
		/// <summary>
		/// 当前学期Id
		/// </summary>
		public static string CurrentSemesterId;
		/// <summary>
		/// 当前学期名称
		/// </summary>
		public static string CurrentSemesterName;
		/// <summary>
		/// 当前学期开始日期
		/// </summary>
		public static DateTime CurrentSemesterStartDate;
		/// <summary>
		/// 当前学期结束日期
		/// </summary>
		public static DateTime CurrentSemesterEndDate;

		#endregion





		/// <summary>
		/// 重置可取消的上下文件
		/// </summary>
		public static void ResetCancellationTokenSource()
		{
			// Every task holding the old token is signalled first, then a fresh source replaces
			// it, so later work gets a token that is not cancelled. Tasks that kept the old token
			// stay cancelled. The old source is not disposed here.
			CancellationToken.Cancel();
			CancellationToken = new CancellationTokenSource();
		}
	

		#region 辅助方法
		#region DoEvents()
		/// <summary>
		/// 处理当前消息队列中挂起的消息
		/// </summary>
		public static void DoEvents()
		{
			// This pumps the dispatcher queue in place: the frame runs until the background
			// callback below ends it. Everything queued above Background priority is therefore
			// handled before this method returns.
			DispatcherFrame frame = new DispatcherFrame();
			// Dispatcher.CurrentDispatcher belongs to the calling thread, so this must be called
			// on the UI thread to pump UI messages.
			Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
			// PushFrame blocks here but keeps processing messages. Re-entrant event handlers can
			// run before it returns.
			Dispatcher.PushFrame(frame);
		}
		#endregion

		#region ExitFrames(object f)
		/// <summary>
		/// 结束消息帧
		/// </summary>
		/// <param name="f">要结束的消息帧</param>
		/// <returns>null</returns>
		public static object ExitFrames(object f)
		{
			((DispatcherFrame)f).Continue = false;
			// The return value is ignored by the dispatcher; setting Continue to false is what
			// ends the PushFrame loop.
			return null;
		}
		#endregion
		#endregion


		#region 软件配置信息
		/// <summary>
		/// 远程软件配置服务器接口
		/// </summary>
		public static string SoftAPIWebSite = "http://softapi.example";
		/// <summary>
		/// 软件配置信息
		/// </summary>
		public static SoftInfoModel SoftConfigInfo;
		/// <summary>
		/// 文件服务器地址（不带结尾的/），文件网址去掉它即为文件的相对路径
		/// </summary>
		public static string FileServerAddress
		{
			get { return SoftConfigInfo.BaseUrl.TrimEnd('/'); }
		}
		/// <summary>
		/// 局域网中转服务器的地址（ip:端口），未找到时为空
		/// </summary>
		public static string UDPServerAddress = string.Empty;
		#endregion


		#region 应用程序的用户信息相关的配置
		/// <summary>
		/// 是否已经登录应用程序
		/// </summary>
		public static bool IsLogin = false;
		/// <summary>
		/// 学校id
		/// </summary>
		public static string SchoolId = "00000000-0000-0000-0000-000000000000";
		/// <summary>
		/// 学校名称
		/// </summary>
		public static string SchoolName = string.Empty;
		/// <summary>
		/// 学校logo
		/// </summary>
		public static string SchoolLogo = string.Empty;
		/// <summary>
		/// 用户Id
		/// </summary>
		public static string UserId = "00000000-0000-0000-0000-000000000000";
		/// <summary>
		/// 用户账户
		/// </summary>
		public static string UserAccount = string.Empty;
		/// <summary>
		/// 用户登录密码
		/// </summary>
		public static string UserPassword = string.Empty;
		/// <summary>
		/// 用户姓名
		/// </summary>
		public static string UserName = string.Empty;
		/// <summary>
		/// 用户头像
		/// </summary>
		public static string UserPhoto = string.Empty;
		/// <summary>
		/// 是否超级管理员
		/// </summary>
		public static bool IsSuperAdmin = false;
		/// <summary>
		/// 角色Id
		/// </summary>
		public static string RoleId = string.Empty;
		/// <summary>
		/// 角色名称
		/// </summary>
		public static string RoleName = string.Empty;
		/// <summary>
		/// 角色部门
		/// </summary>
		public static string DepartmentId = string.Empty;
		/// <summary>
		/// 部门名称
		/// </summary>
		public static string DepartmentName = string.Empty;
		/// <summary>
		/// 是否使用身份证登录
		/// </summary>
		public static bool UseIdentityCard = false;
		/// <summary>
		/// 当前管理的年级，用辑逗号分隔
		/// </summary>
		public static string ManageGradeLevels;
		/// <summary>
		/// 班级动态网址
		/// </summary>
		public static string ClassDynamicUrl = string.Empty;
		/// <summary>
		/// 幼儿园新闻网址
		/// </summary>
		public static string SchoolNewUrl = string.Empty;
		/// <summary>
		/// 问卷调查网站
		/// </summary>
		public static string QuestionnaireUrl = string.Empty;
		/// <summary>
		/// Joyssom编辑器的网址
		/// </summary>
		public static string JoyssomEditorUrl = string.Empty;
		/// <summary>
		/// 教师角色的类型，幼儿园专用
		/// </summary>
		public static int TeachRoleType = -1;
		/// <summary>
		/// 身份验证token
		/// </summary>
		public static string JWTToken = string.Empty;
		/// <summary>
		/// vlc类库的目录
		/// </summary>
		public static DirectoryInfo VlcLibDirectory;
		/// <summary>
		/// 教师Id（即登录用户的UserId）
		/// </summary>
		public static string TeacherId
		{
			get { return UserId; }
			set { UserId = value; }
		}
		/// <summary>
		/// 教师姓名（即登录用户的UserName）
		/// </summary>
		public static string TeacherName
		{
			get { return UserName; }
			set { UserName = value; }
		}
		/// <summary>
		/// 教师头像（即登录用户的UserPhoto）
		/// </summary>
		public static string TeacherPhoto
		{
			get { return UserPhoto; }
			set { UserPhoto = value; }
		}
		/// <summary>
		/// 当前班级
		/// </summary>
		public static TeacherClassModel CurrentClass;
		/// <summary>
		/// 当前学期
		/// </summary>
		public static SemesterModel CurrentSemester;
		#endregion

		#region 作者书积木的命令执行
		/// <summary>
		/// 编辑时的作者窗体
		/// </summary>
		private static MainWindow EditCoursewareWindow = null;
		/// <summary>
		/// 播放时的作者窗体
		/// </summary>
		private static PlayerWindow PlayCoursewareWindow = null;
		/// <summary>
		/// 可取消的上下文件
		/// </summary>
		public static CancellationTokenSource CancellationToken = new CancellationTokenSource();
		#endregion

		#region 缓存目录
		/// <summary>
		/// 本次运行的时间
		/// </summary>
		public static DateTime CurrentDate;

		/// <summary>
		/// 按缓存根目录重新设置各缓存目录
		/// </summary>
		public static void ResetCacheRootPath()
		{
			string cacheDirectory = string.Format(@"{0}\{1}\", CacheRootPath.TrimEnd('\\'), PlatName);
			DownloadDataDirectory = cacheDirectory + @"DownloadData\";
			DrawbookPageDirectory = cacheDirectory + @"DrawbookPage\";
			CacheDataDirectory = cacheDirectory + @"CacheData\";
			AppCacheDirectory = cacheDirectory + @"AppCache\";
		}
		#endregion
	}
}
