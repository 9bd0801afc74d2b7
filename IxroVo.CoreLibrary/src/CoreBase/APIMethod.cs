/*
 * Holds the relative request paths of the server's web API as string fields, grouped into blocks
 * by feature. Every value has the form /api/Controller/Action, and each block uses a single
 * controller segment. The values carry no scheme or host, so they must be joined to a base address
 * before a request is sent. All fields are public static and not readonly: the type initializer
 * sets them on first use of the class, they can be reassigned at run time, and every later reader
 * in the process sees any reassignment.
 */
namespace IxroVo.CoreLibrary.CoreBase
{
   /// <summary>
   /// Has only static members, so it is used as APIMethod.Name and never instantiated. These are
   /// fields, not const, so other assemblies read the current value at run time rather than a copy
   /// fixed when they were built.
   /// </summary>
   public class APIMethod
    {
        /// <summary>
        /// 视频转换
        /// </summary>
       public static string GetVideoConvertStatus = "/api/VideoConvert/GetVideoConvertStatus";
       /// <summary>
       /// Shares the VideoConvert controller with GetVideoConvertStatus; only the action segment
       /// differs.
       /// </summary>
       public static string AddVideoConvertTask = "/api/VideoConvert/AddVideoConvertTask";

        /// <summary>
        /// 文件处理
        /// </summary>
       public static string RotateImage = "/api/FileOperation/RotateImage";


        /// <summary>
        /// 文件上传
        /// </summary>
       public static string UploadCarveFile = "/api/FileUpload/UploadCarveFile";
       /// <summary>
       /// UploadFile and UploadCarveFile go to the same FileUpload controller. Choosing the field
       /// picks the action segment and nothing else.
       /// </summary>
       public static string UploadFile = "/api/FileUpload/UploadFile";

        /// <summary>
        /// 客户端软件
        /// </summary>
       public static string GetClassPlatSoftInfo = "/api/Soft/GetClassPlatSoftInfo";
       /// <summary>
       /// The lookup key named in GetSoftInfoById is not part of the path, which has no placeholder
       /// for it.
       /// </summary>
       public static string GetSoftInfoById = "/api/Soft/GetSoftInfoById";

        /// <summary>
        /// 点赞
        /// </summary>
       public static string AddOrDelGood = "/api/Good/AddOrDelGood";


        /// <summary>
        /// 音乐
        /// </summary>
       public static string GetMusicMenu = "/api/Music/GetMusicMenu";
       /// <summary>
       /// None of the music strings contains a placeholder or a query, so search words, types and
       /// page values are not carried in the path itself.
       /// </summary>
       public static string GetSearchWord = "/api/Music/GetSearchWord";
       /// <summary>
       /// GetMusicNumByType and GetMusicListByType are separate actions with their own paths,
       /// differing only in the Num/List part of the action name.
       /// </summary>
       public static string GetMusicNumByType = "/api/Music/GetMusicNumByType";
       public static string GetMusicListByType = "/api/Music/GetMusicListByType";
       /// <summary>
       /// Same split as the by-type pair: the search count and the search list are two separate
       /// actions.
       /// </summary>
       public static string GetSearchMusicNum = "/api/Music/GetSearchMusicNum";
       public static string GetSearchMusicList = "/api/Music/GetSearchMusicList";
       /// <summary>
       /// The favourite count and the favourite list are likewise two actions on the Music
       /// controller.
       /// </summary>
       public static string GetFavoriteMusicNum = "/api/Music/GetFavoriteMusicNum";
       public static string GetFavoriteMusicList = "/api/Music/GetFavoriteMusicList";
       /// <summary>
       /// Adding and removing a favourite use two paths, FavoriteMusic and DelFavoriteMusic,
       /// whereas AddOrDelGood above covers both with a single action.
       /// </summary>
       public static string FavoriteMusic = "/api/Music/FavoriteMusic";
       public static string DelFavoriteMusic = "/api/Music/DelFavoriteMusic";

        /// <summary>
        /// 课件
        /// </summary>
       public static string GetWeekCourseList = "/api/Courseware/GetWeekCourseList";
       /// <summary>
       /// Every path in this block targets the Courseware controller, including the comments,
       /// replies and records of courses.
       /// </summary>
       public static string GetHotCourseList = "/api/Courseware/GetHotCourseList";
       public static string GetMyCourseCommentList = "/api/Courseware/GetMyCourseCommentList";
       public static string GetMyCourseList = "/api/Courseware/GetMyCourseList";
       /// <summary>
       /// GetMyCourseNum pairs with GetMyCourseList above as a separate count action.
       /// </summary>
       public static string GetMyCourseNum = "/api/Courseware/GetMyCourseNum";
       /// <summary>
       /// The collected-course count and list are likewise two actions.
       /// </summary>
       public static string GetMyCollectCourseNum = "/api/Courseware/GetMyCollectCourseNum";
       public static string GetMyCollectCourseList = "/api/Courseware/GetMyCollectCourseList";
       public static string GetMyCourseRecordList = "/api/Courseware/GetMyCourseRecordList";
       public static string GetMyCourseViewList = "/api/Courseware/GetMyCourseViewList";
       public static string GetSchoolCourseRecommendList = "/api/Courseware/GetSchoolCourseRecommendList";
       public static string GetTeacherContributionList = "/api/Courseware/GetTeacherContributionList";
       public static string GetSchoolCourseList = "/api/Courseware/GetSchoolCourseList";
       /// <summary>
       /// This action name says Count where the music and my-course pairs say Num. Each action
       /// segment must be used exactly as written, since it is what the server matches.
       /// </summary>
       public static string GetSchoolCourseCount = "/api/Courseware/GetSchoolCourseCount";
       public static string GetSchoolSeriesListForSelect = "/api/Courseware/GetSchoolSeriesListForSelect";
       public static string GetGradeListForSelect = "/api/Courseware/GetGradeListForSelect";
       public static string GetSubjectListForSelect = "/api/Courseware/GetSubjectListForSelect";
       public static string GetHotCourseSeriesList = "/api/Courseware/GetHotCourseSeriesList";
       public static string GetRecommendFollowList = "/api/Courseware/GetRecommendFollowList";
       public static string GetMyFollowList = "/api/Courseware/GetMyFollowList";
       public static string GetCourseList = "/api/Courseware/GetCourseList";
       public static string GetFollowCourseList = "/api/Courseware/GetFollowCourseList";
       /// <summary>
       /// AddCourseDownload is a Courseware action, distinct from AddDownloadRecord on the
       /// TeacherResource controller.
       /// </summary>
       public static string AddCourseDownload = "/api/Courseware/AddCourseDownload";
       public static string GetCourseInfo = "/api/Courseware/GetCourseInfo";
       /// <summary>
       /// The InCourseLib suffix keeps this field name distinct from GetCommentList in the comment
       /// block. The action segment is also GetCommentList, but it is on the Courseware controller,
       /// so the two fields reach different endpoints.
       /// </summary>
       public static string GetCommentListInCourseLib = "/api/Courseware/GetCommentList";
       /// <summary>
       /// This is the AddComment action on Courseware, not the AddComment field of the Comment
       /// controller further down.
       /// </summary>
       public static string AddCommentInCourseLib = "/api/Courseware/AddComment";
       public static string AddCourseGood = "/api/Courseware/AddCourseGood";
       public static string AddCourseCollect = "/api/Courseware/AddCourseCollect";
       public static string DelCourseCollect = "/api/Courseware/DelCourseCollect";
       /// <summary>
       /// AddReply has no suffix, as no other block declares a field of that name; its delete
       /// counterpart is DelReplyInCourseLib.
       /// </summary>
       public static string AddReply = "/api/Courseware/AddReply";
       /// <summary>
       /// This is DelComment on Courseware; the DelComment field in the comment block targets the
       /// Comment controller instead.
       /// </summary>
       public static string DelCommentInCourseLib = "/api/Courseware/DelComment";
       /// <summary>
       /// This field keeps the suffix, although its action segment is plain DelReply.
       /// </summary>
       public static string DelReplyInCourseLib = "/api/Courseware/DelReply";
       /// <summary>
       /// The action here is GetCourseRecordList, which is separate from GetMyCourseRecordList and
       /// GetCourseRecord, each with its own path.
       /// </summary>
       public static string GetCourseRecordListInCourseLib = "/api/Courseware/GetCourseRecordList";
       public static string GetCourseSeriesInfo = "/api/Courseware/GetCourseSeriesInfo";
       public static string GetSeriesCourseList = "/api/Courseware/GetSeriesCourseList";
       public static string GetPageInfo = "/api/Courseware/GetPageInfo";
       public static string GetPageCourseList = "/api/Courseware/GetPageCourseList";
       /// <summary>
       /// AddFollow and DelFollow pair with GetMyFollowList and GetFollowCourseList above, all on
       /// Courseware.
       /// </summary>
       public static string AddFollow = "/api/Courseware/AddFollow";
       public static string DelFollow = "/api/Courseware/DelFollow";
       public static string GetStudioSeriesList = "/api/Courseware/GetStudioSeriesList";
       public static string AddCourseCopy = "/api/Courseware/AddCourseCopy";
       /// <summary>
       /// Sharing a course record is added and removed through two separate actions.
       /// </summary>
       public static string AddCourseRecordShare = "/api/Courseware/AddCourseRecordShare";
       public static string DelCourseRecordShare = "/api/Courseware/DelCourseRecordShare";
       public static string GetCourseRecordInfo = "/api/Courseware/GetCourseRecordInfo";
       /// <summary>
       /// Deleting a whole record, one of its files, or its appraisal are three distinct actions.
       /// </summary>
       public static string DelCourseRecord = "/api/Courseware/DelCourseRecord";
       public static string DelCourseRecordFile = "/api/Courseware/DelCourseRecordFile";
       public static string DelCourseRecordAppraise = "/api/Courseware/DelCourseRecordAppraise";
       /// <summary>
       /// AddCourseArrange and DelCourseArrange form an add/delete pair.
       /// </summary>
       public static string AddCourseArrange = "/api/Courseware/AddCourseArrange";
       public static string DelCourseArrange = "/api/Courseware/DelCourseArrange";
       public static string DelCourse = "/api/Courseware/DelCourse";
       /// <summary>
       /// GetTagList and GetSimilarTagList are both Courseware actions; neither path carries the
       /// tag text.
       /// </summary>
       public static string GetTagList = "/api/Courseware/GetTagList";
       public static string GetSimilarTagList = "/api/Courseware/GetSimilarTagList";
       /// <summary>
       /// GetCourseBasicForUpdate and UpdateCourseBasicInfo form a read-then-write pair with
       /// different action names.
       /// </summary>
       public static string GetCourseBasicForUpdate = "/api/Courseware/GetCourseBasicForUpdate";
       public static string UpdateCourseBasicInfo = "/api/Courseware/UpdateCourseBasicInfo";
       /// <summary>
       /// AddCourseVideo and DelCourseVideo are Courseware actions, separate from DelVideo in the
       /// class album block.
       /// </summary>
       public static string AddCourseVideo = "/api/Courseware/AddCourseVideo";
       public static string DelCourseVideo = "/api/Courseware/DelCourseVideo";
       public static string GetSearchResult = "/api/Courseware/GetSearchResult";
       public static string GetSearchCourseList = "/api/Courseware/GetSearchCourseList";
       /// <summary>
       /// Publishing and unpublishing a course are separate actions.
       /// </summary>
       public static string AddCoursePublish = "/api/Courseware/AddCoursePublish";
       public static string DelCoursePublish = "/api/Courseware/DelCoursePublish";
       public static string GetIssueListForSelect = "/api/Courseware/GetIssueListForSelect";
       /// <summary>
       /// UpdateTeachPlan is on the Courseware controller, not on TeachPlan, despite the name.
       /// </summary>
       public static string UpdateTeachPlan = "/api/Courseware/UpdateTeachPlan";
       public static string AddCourseRecord = "/api/Courseware/AddCourseRecord";
       public static string GetCoursewareInfo = "/api/Courseware/GetCoursewareInfo";
       public static string GetCourseRecord = "/api/Courseware/GetCourseRecord";
       /// <summary>
       /// AddCourseware and UpdateCourseware share this controller with GetCoursewareInfo above.
       /// </summary>
       public static string AddCourseware = "/api/Courseware/AddCourseware";
       public static string UpdateCourseware = "/api/Courseware/UpdateCourseware";
       /// <summary>
       /// These subject and grade lists differ from GetSubjectListForSelect and
       /// GetGradeListForSelect above; each is its own action.
       /// </summary>
       public static string GetCoursewareSubjectList = "/api/Courseware/GetCoursewareSubjectList";
       public static string GetCoursewareGradeList = "/api/Courseware/GetCoursewareGradeList";
       public static string GetSeriesCoursewareList = "/api/Courseware/GetSeriesCoursewareList";
       public static string GetSchoolCoursewareList = "/api/Courseware/GetSchoolCoursewareList";
       public static string GetPersonalCoursewareList = "/api/Courseware/GetPersonalCoursewareList";
       public static string GetGrowingCourseware = "/api/Courseware/GetGrowingCourseware";
       /// <summary>
       /// The filter lists of the courseware lists (status, school series, public growing series)
       /// come from the same controller as the subject and grade lists.
       /// </summary>
       public static string GetCourseStatus = "/api/Courseware/GetCourseStatus";
       public static string GetSchoolSeries = "/api/Courseware/GetSchoolSeries";
       public static string GetGrowingPublicSeries = "/api/Courseware/GetGrowingPublicSeries";
       /// <summary>
       /// The recently used courseware of the courseware library (a count, not a page range).
       /// </summary>
       public static string GetLastUseCourseware = "/api/Courseware/GetLastUseCourseware";

        /// <summary>
        /// 教案
        /// </summary>
       public static string GetTeachWeekInfo = "/api/TeachPlan/GetTeachWeekInfo";
       /// <summary>
       /// The week, theme and note reads of the teach plan each have their own Get action on the
       /// TeachPlan controller.
       /// </summary>
       public static string GetTeachThemeInfo = "/api/TeachPlan/GetTeachThemeInfo";
       public static string GetTeachNoteInfo = "/api/TeachPlan/GetTeachNoteInfo";
       public static string AddTeachWeek = "/api/TeachPlan/AddTeachWeek";
       public static string GetActivityInfo = "/api/TeachPlan/GetActivityInfo";
       /// <summary>
       /// The ForSelect actions here belong to TeachPlan, while the similarly named ones in the
       /// courseware block belong to Courseware.
       /// </summary>
       public static string GetActivityListForSelect = "/api/TeachPlan/GetActivityListForSelect";
       public static string GetGuideListForSelect = "/api/TeachPlan/GetGuideListForSelect";
       public static string AddActivity = "/api/TeachPlan/AddActivity";
       /// <summary>
       /// GetActivityForUpdate and UpdateActivity form a read-then-write pair.
       /// </summary>
       public static string GetActivityForUpdate = "/api/TeachPlan/GetActivityForUpdate";
       public static string UpdateActivity = "/api/TeachPlan/UpdateActivity";
       /// <summary>
       /// Changing only an activity's time has its own action, separate from UpdateActivity.
       /// </summary>
       public static string UpdateActivityTime = "/api/TeachPlan/UpdateActivityTime";
       public static string DelActivity = "/api/TeachPlan/DelActivity";
       /// <summary>
       /// A class activity is added and deleted through AddActivity and DelActivity, so it is read
       /// from the same controller.
       /// </summary>
       public static string GetClassActivity = "/api/TeachPlan/GetClassActivity";
       public static string GetClassActivityList = "/api/TeachPlan/GetClassActivityList";
       /// <summary>
       /// Teach notes have add, update and delete actions next to GetTeachNoteInfo above.
       /// </summary>
       public static string AddTeachNote = "/api/TeachPlan/AddTeachNote";
       public static string UpdateTeachNote = "/api/TeachPlan/UpdateTeachNote";
       public static string DelTeachNote = "/api/TeachPlan/DelTeachNote";
       public static string GetActivityList = "/api/TeachPlan/GetActivityList";
       /// <summary>
       /// GetTargetStatusList and UpdateTargetStatus read and write through two actions.
       /// </summary>
       public static string GetTargetStatusList = "/api/TeachPlan/GetTargetStatusList";
       public static string UpdateTargetStatus = "/api/TeachPlan/UpdateTargetStatus";

        /// <summary>
        /// 记录
        /// </summary>
       public static string GetRecordList = "/api/Record/GetRecordList";
       /// <summary>
       /// This path goes to the Record controller, although appraisal actions such as
       /// AppraiseStudent live under Student.
       /// </summary>
       public static string GetAppraiseStudentList = "/api/Record/GetAppraiseStudentList";
       public static string GetHomeTaskStudentList = "/api/Record/GetHomeTaskStudentList";


        /// <summary>
        /// 云端相册
        /// </summary>
       public static string GetClassAlbumDynamic = "/api/ClassAlbum/GetClassAlbumDynamic";
       /// <summary>
       /// Moods have add and delete actions here, while albums also have UpdateAlbum.
       /// </summary>
       public static string AddMood = "/api/ClassAlbum/AddMood";
       public static string DelMood = "/api/ClassAlbum/DelMood";
       public static string AddAlbum = "/api/ClassAlbum/AddAlbum";
       public static string UpdateAlbum = "/api/ClassAlbum/UpdateAlbum";
       public static string DelAlbum = "/api/ClassAlbum/DelAlbum";
       /// <summary>
       /// DelPhoto and DelVideo are ClassAlbum actions; DelCourseVideo belongs to Courseware.
       /// </summary>
       public static string DelPhoto = "/api/ClassAlbum/DelPhoto";
       public static string DelVideo = "/api/ClassAlbum/DelVideo";
       public static string GetClassStatisticsByTeacher = "/api/ClassAlbum/GetClassStatisticsByTeacher";
       public static string GetRecordTypeList = "/api/ClassAlbum/GetRecordTypeList";
       /// <summary>
       /// Photos and videos can be listed together here, or by album or by class through the
       /// separate actions below.
       /// </summary>
       public static string GetClassPhotoAndVideoList = "/api/ClassAlbum/GetClassPhotoAndVideoList";
       public static string GetClassAlbumList = "/api/ClassAlbum/GetClassAlbumList";
       public static string GetPhotoListByAlbum = "/api/ClassAlbum/GetPhotoListByAlbum";
       public static string GetPhotoListByClass = "/api/ClassAlbum/GetPhotoListByClass";
       public static string GetVideoListByAlbum = "/api/ClassAlbum/GetVideoListByAlbum";
       public static string GetVideoListByClass = "/api/ClassAlbum/GetVideoListByClass";



        /// <summary>
        /// 动画
        /// </summary>
        public static string GetSuggestCartoonList = "/api/Cartoon/GetSuggestCartoonList";
        /// <summary>
        /// Every path in this block targets the Cartoon controller.
        /// </summary>
        public static string GetLastPlayCartoonList = "/api/Cartoon/GetLastPlayCartoonList";
        public static string GetHotPlayCartoonList = "/api/Cartoon/GetHotPlayCartoonList";
        public static string GetShouldPlaySingle = "/api/Cartoon/GetShouldPlaySingle";
        public static string GetCartoonSimilarList = "/api/Cartoon/GetCartoonSimilarList";
        public static string GetCartoonSingleList = "/api/Cartoon/GetCartoonSingleList";
        public static string GetAllCartoonListByType = "/api/Cartoon/GetAllCartoonListByType";
       /// <summary>
       /// Cartoon search is its own action, distinct from the music and drawbook searches.
       /// </summary>
       public static string GetSearchCartoonList = "/api/Cartoon/GetSearchCartoonList";
        public static string GetCartoonTypeList = "/api/Cartoon/GetCartoonTypeList";
        /// <summary>
        /// AddCartoonRecord is the only write action in the cartoon block.
        /// </summary>
        public static string AddCartoonRecord = "/api/Cartoon/AddCartoonRecord";

        /// <summary>
        /// 学生
        /// </summary>
        public static string GetStudentListByClass = "/api/Student/GetStudentListByClass";
        /// <summary>
        /// Every path in this block targets the Student controller.
        /// </summary>
        public static string GetStudentSituationList = "/api/Student/GetStudentSituationList";
        /// <summary>
        /// Single and batch sign-in are separate actions, and neither path carries a student
        /// identifier.
        /// </summary>
        public static string SignInStudent = "/api/Student/SignInStudent";
        public static string BatchSignIn = "/api/Student/BatchSignIn";
        /// <summary>
        /// Removing a sign-in and a sign-out are two distinct actions.
        /// </summary>
        public static string DelStudentSignIn = "/api/Student/DelStudentSignIn";
        public static string SignOutStudent = "/api/Student/SignOutStudent";
        public static string BatchSignOut = "/api/Student/BatchSignOut";
        public static string DelStudentSignOut = "/api/Student/DelStudentSignOut";
        /// <summary>
        /// SignStudent records a sign-in or sign-out by its time, and CancelSign removes the day's
        /// sign of a student.
        /// </summary>
        public static string SignStudent = "/api/Student/SignStudent";
        public static string CancelSign = "/api/Student/CancelSign";
        /// <summary>
        /// Duty assignment, lookup and deletion each use their own action.
        /// </summary>
        public static string AssignStudentDuty = "/api/Student/AssignStudentDuty";
        public static string GetDutyItem = "/api/Student/GetDutyItem";
        public static string DelDuty = "/api/Student/DelDuty";
        public static string GetAppraiseList = "/api/Student/GetAppraiseList";
        /// <summary>
        /// AppraiseStudent and DelAppraise pair with GetAppraiseList above.
        /// </summary>
        public static string AppraiseStudent = "/api/Student/AppraiseStudent";
        public static string DelAppraise = "/api/Student/DelAppraise";
        /// <summary>
        /// Custom appraisal items have their own add and delete actions.
        /// </summary>
        public static string AddCustomAppraiseItem = "/api/Student/AddCustomAppraiseItem";
        public static string DelCustomAppraiseItem = "/api/Student/DelCustomAppraiseItem";
        public static string UpdateStudentNo = "/api/Student/UpdateStudentNo";


        /// <summary>
        /// 班级课程表
        /// </summary>
        public static string GetSemesterByClass = "/api/CourseTable/GetSemesterByClass";
        /// <summary>
        /// GetSemesterByClass above is served by the CourseTable controller, like these table
        /// actions.
        /// </summary>
        public static string GetCourseTable = "/api/CourseTable/GetCourseTable";
        public static string AddCourseTable = "/api/CourseTable/AddCourseTable";
        public static string UpdateCourseTable = "/api/CourseTable/UpdateCourseTable";
        public static string DelCourseTable = "/api/CourseTable/DelCourseTable";


        /// <summary>
        /// 实时直播会议
        /// </summary>
        public static string GetMeetingList = "/api/Meeting/GetMeetingList";
        /// <summary>
        /// The meeting block has only read actions.
        /// </summary>
        public static string GetMeetingInfo = "/api/Meeting/GetMeetingInfo";

        /// <summary>
        /// 涂鸦板
        /// </summary>
        public static string AddDrawboard = "/api/Drawboard/AddDrawboard";
        /// <summary>
        /// Drawboard and the Drawbook block below differ by one word but are separate controllers.
        /// </summary>
        public static string DelDrawboard = "/api/Drawboard/DelDrawboard";
        public static string GetDrawboardImageList = "/api/Drawboard/GetDrawboardImageList";

        /// <summary>
        /// 作业本
        /// </summary>
        public static string GetWorkBookList = "/api/Workbook/GetWorkBookList";
        /// <summary>
        /// The field names spell WorkBook while the controller segment is Workbook. The string, not
        /// the field name, is what gets sent.
        /// </summary>
        public static string GetWorkBookInfo = "/api/Workbook/GetWorkBookInfo";
        public static string GetWorkBookStudentList = "/api/Workbook/GetWorkBookStudentList";
        public static string GetStudentWorkbookInfo = "/api/Workbook/GetStudentWorkbookInfo";
        public static string AddWorkbook = "/api/Workbook/AddWorkbook";
        public static string UpdateWorkbook = "/api/Workbook/UpdateWorkbook";
        public static string DelWorkbook = "/api/Workbook/DelWorkbook";

        
        /// <summary>
        /// 绘本（新版）
        /// </summary>
        public static string GetSuggestDrawbook = "/api/Drawbook/GetSuggestDrawbook";
        /// <summary>
        /// Every path in this block targets the Drawbook controller.
        /// </summary>
        public static string GetHotDrawbook = "/api/Drawbook/GetHotDrawbook";
        public static string GetLastViewDrawbook = "/api/Drawbook/GetLastViewDrawbook";
        public static string GetDrawbookSimilarList = "/api/Drawbook/GetDrawbookSimilarList";
        public static string GetPersonalDrawbook = "/api/Drawbook/GetPersonalDrawbook";
        public static string GetSearchDrawbook = "/api/Drawbook/GetSearchDrawbook";
        public static string GetFilterDrawbook = "/api/Drawbook/GetFilterDrawbook";
        public static string GetDrawbookGrades = "/api/Drawbook/GetDrawbookGrades";
        public static string GetDrawbookTypes = "/api/Drawbook/GetDrawbookTypes";
        public static string GetDrawbookSeries = "/api/Drawbook/GetDrawbookSeries";
        /// <summary>
        /// GetMppBookListById carries no id in the path, like the other ById actions.
        /// </summary>
        public static string GetMppBookListById = "/api/Drawbook/GetMppBookListById";
        public static string GetDrawbookPhotoList = "/api/Drawbook/GetDrawbookPhotoList";
        public static string AddDrawbookViewRecord = "/api/Drawbook/AddDrawbookViewRecord";
        /// <summary>
        /// Favouriting, scoring and recommending drawbooks each have their own action.
        /// </summary>
        public static string FavoriteDrawbook = "/api/Drawbook/FavoriteDrawbook";
        public static string ScoreDrawbook = "/api/Drawbook/ScoreDrawbook";
        public static string RecommandDrawbook = "/api/Drawbook/RecommandDrawbook";
        /// <summary>
        /// The School-prefixed drawbook searches and filters are distinct actions from
        /// GetSearchDrawbook and GetFilterDrawbook.
        /// </summary>
        public static string GetSchoolSearchDrawbook = "/api/Drawbook/GetSchoolSearchDrawbook";
        public static string GetSchoolFilterDrawbook = "/api/Drawbook/GetSchoolFilterDrawbook";
        public static string GetSchoolLastUpdateDrawbook = "/api/Drawbook/GetSchoolLastUpdateDrawbook";


        /// <summary>
        /// 登录
        /// </summary>
        public static string ValidLogin = "/api/Account/ValidLogin";
        /// <summary>
        /// AddDeviceApply belongs to the Account controller, next to ValidLogin.
        /// </summary>
        public static string AddDeviceApply = "/api/Account/AddDeviceApply";
        /// <summary>
        /// The class list of a teacher is served by Account, not by a class controller, so it sits
        /// in the login block.
        /// </summary>
        public static string GetClassListByTeacher = "/api/Account/GetClassListByTeacher";
        public static string UpdatePassword = "/api/Account/UpdatePassword";


        /// <summary>
        /// 评论
        /// </summary>
        public static string GetCommentNum = "/api/Comment/GetCommentNum";
        /// <summary>
        /// These Comment-controller paths are distinct from the InCourseLib fields, which go to
        /// Courseware.
        /// </summary>
        public static string GetCommentList = "/api/Comment/GetCommentList";
        /// <summary>
        /// GetLastestCommentList is a separate action from GetCommentList.
        /// </summary>
        public static string GetLastestCommentList = "/api/Comment/GetLastestCommentList";
        public static string AddComment = "/api/Comment/AddComment";
        public static string DelComment = "/api/Comment/DelComment";

        /// <summary>
        /// 教师资源
        /// </summary>
        public static string GetResourceType = "/api/TeacherResource/GetResourceType";
        /// <summary>
        /// Every path in this block targets the TeacherResource controller.
        /// </summary>
        public static string GetSchoolResource = "/api/TeacherResource/GetSchoolResource";
        public static string GetPersonalResource = "/api/TeacherResource/GetPersonalResource";
        /// <summary>
        /// AddResource, ShareResource and DelResource are three separate actions.
        /// </summary>
        public static string AddResource = "/api/TeacherResource/AddResource";
        public static string ShareResource = "/api/TeacherResource/ShareResource";
        public static string DelResource = "/api/TeacherResource/DelResource";
        /// <summary>
        /// This records resource downloads; course downloads go through AddCourseDownload on
        /// Courseware.
        /// </summary>
        public static string AddDownloadRecord = "/api/TeacherResource/AddDownloadRecord";
        
    }
}
