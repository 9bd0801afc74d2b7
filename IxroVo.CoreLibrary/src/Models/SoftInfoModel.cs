using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace IxroVo.CoreLibrary.Models
{
	/// <summary>
	/// 软件配置信息实体类
	/// </summary>
	public class SoftInfoModel
	{
		/// <summary>
		/// 服务器Api地址
		/// </summary>
		[JsonProperty("ApiUrl")]
		[DefaultValue("http://schooladminapi.example/V0")]
		public string ApiUrl { get; set; } 
		/// <summary>
		/// 文件服务Api地址
		/// </summary>
		[JsonProperty("FileUrl")]
		[DefaultValue("http://fileapi.example")]
		public string FileUrl { get; set; } 
		/// <summary>
		/// 文件上传服务器Ip节点地址
		/// </summary>	
		[JsonProperty("UploadIp")]
		[DefaultValue("203.0.113.67")]
		public string UploadIp { get; set; } 
		/// <summary>
		/// 文件上传端口
		/// </summary>
		[JsonProperty("UploadPort")]
		[DefaultValue(8000)]
		public int UploadPort { get; set; }
		/// <summary>
		/// 推送服务Url
		/// </summary>
		[JsonProperty("PushUrl")]
		[DefaultValue("http://203.0.113.67:6000")]
		public string PushUrl { get; set; } 	
		/// <summary>
		/// 新版本
		/// </summary>
		[JsonProperty("NewVersion")]
		public NewVersion NewVersion { get; set; }
		/// <summary>
		/// 文件服务的基础地址
		/// </summary>
		public string BaseUrl
		{
			// The base address is fixed in code and is never read from the remote configuration,
			// unlike ApiUrl and FileUrl, which are deserialized from JSON.
			get { return "http://file.example/"; }
		}
		/// <summary>
		/// 教师头像上传路劲
		/// </summary>
		public string PathTeacherPhoto { get { return "/ChildPlat/TeacherHeader/"; } set{} }
		/// <summary>
		/// 学生头像上传路径
		/// </summary>
		public string PathStudentPhoto {  get { return "/ChildPlat/StudentHeader/"; } set { } }
		/// <summary>
		/// 相册照片路径
		/// </summary>
		public string PathAlbumPhoto { get { return "/ChildPlat/Album/" + DateTime.Now.ToString("yyyyMMdd") + "/Photo/"; } set { } }
		/// <summary>
		/// 相册视频路径
		/// </summary>
		public string PathAlbumVideo { get { return "/ChildPlat/Album/" + DateTime.Now.ToString("yyyyMMdd") + "/Video/"; } set { } }
		/// <summary>
		/// 课本封面上传路径
		/// </summary>
		public string PathDrawbook { get { return "/ChildPlat/Resource/DrawBook/"; } set { } }
		/// <summary>
		/// 课件内容上传路径
		/// </summary>
		public string PathCourseware { get { return "/ChildPlat/Resource/Courseware/" + DateTime.Now.ToString("yyyyMMdd") + "/"; } set { } }
		/// <summary>
		/// 儿歌资源上传路径
		/// </summary>
		public string PathMusic { get { return "/ChildPlat/Resource/Music/"; } set { } }
		/// <summary>
		/// 动画资源上传路径
		/// </summary>
		public string PathCartoon { get { return "/ChildPlat/Resource/Cartoon/"; } set { } }
		/// <summary>
		/// 教师材料上传路径
		/// </summary>
		public string PathTeacherFile { get { return "/ChildPlat/TeacherFile/"; } set { } }
		/// <summary>
		/// 沟通服务图片上传路径
		/// </summary>
		public string PathCommunication { get { return "/ChildPlat/Communication/"; } set { } }
		/// <summary>
		/// 通知公告附件上传路径
		/// </summary>
		public string PathNotice { get { return "/ChildPlat/Notice/" + DateTime.Now.ToString("yyyyMMdd") + "/"; } set { } }
		/// <summary>
		/// 学校logo上传路径
		/// </summary>
		public string PathSchoolLogo { get { return "/ChildPlat/SchoolLogo/"; } set { } }
		/// <summary>
		/// 作业本相册路径
		/// </summary>
		public string PathWorkbook { get { return "/ChildPlat/Workbook/" + DateTime.Now.ToString("yyyyMMdd") + "/"; } set { } }
		/// <summary>
		/// 主题课件路径
		/// </summary>
		public string PathTeachTheme { get { return "/ChildPlat/Resource/TeachTheme/" + DateTime.Now.ToString("yyyyMM") + "/"; } set { } }
		/// <summary>
		/// 教学案例路径
		/// </summary>
		public string PathTeachCase { get { return "/ChildPlat/Resource/Courseware/TeachCase/" + DateTime.Now.ToString("yyyyMMdd") + "/"; } set { } }
	}

	/// <summary>
	/// 最新版本实体类
	/// </summary>
	public class NewVersion
	{
		/// <summary>
		/// 最新版本号
		/// </summary>
		[JsonProperty("VersionNum")]
		public int VersionNum { get; set; }
		/// <summary>
		/// 最新版本名称
		/// </summary>
		[JsonProperty("VersionName")]
		public string VersionName { get; set; }
		/// <summary>
		/// 新版本下载路径
		/// </summary>
		[JsonProperty("DownloadPath")]
		public string DownloadPath { get; set; }
		/// <summary>
		/// 版本日志
		/// </summary>
		[JsonProperty("UploadLog")]
		public string UploadLog { get; set; }
	}
}
