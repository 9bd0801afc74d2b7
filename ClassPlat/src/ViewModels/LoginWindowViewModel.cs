/*
 * Drives the login window: it loads remembered account settings from an INI file, checks the
 * input, plays a login animation, and when that animation completes posts the credentials to the
 * login API on a background task. The reply is passed back through the window's dispatcher. On
 * success it stores the session in ConfigBase, rewrites the INI file and closes the window;
 * otherwise it plays the cancel animation. LoginWindowLoadedCommand must run first, because it is
 * the only place that assigns the window, its controls, the storyboards and iniHelper, which every
 * other member uses. The CancellationTokenSource is shared between the background request and the
 * cancel command.
 */
using ClassPlat.Views;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace ClassPlat.ViewModels
{
    /// <summary>
    /// 登录界面视图模型
    /// </summary>
    public class LoginWindowViewModel : ViewModelBase
    {
        #region Filed
        //持久化访问类（登录信息）
        IniHelper iniHelper;
        //登录界面
        LoginWindow loginWindow;

        /// <summary>
        /// These controls and storyboards are looked up by name or resource key from the window in
        /// LoginWindowLoadedCommand, and they stay null until that command has run.
        /// </summary>
        System.Windows.Controls.PasswordBox passwordBox;
        System.Windows.Controls.Button btnCancel;
        System.Windows.Media.Animation.Storyboard storyboardLogin;
        System.Windows.Media.Animation.Storyboard storyboardCancelLogin;
        //请求票据
        CancellationTokenSource cts;
        #endregion

        #region Properties

        //用户名
        string userName;
        /// <summary>
        /// Setting a non-null name also loads that user's photo and decrypted saved password from
        /// the INI section named by the value. It therefore needs iniHelper and passwordBox to be
        /// assigned already. A null value only raises the change notification.
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                RaisePropertyChanged("UserName");


                if (value != null)
                {
                    UserFace= iniHelper.ReadString(value, "TeacherPhoto", string.Empty);
                    string encryPwd = iniHelper.ReadString(value, "Password", string.Empty);
                    passwordBox.Password = DESEncryptHelper.Decrypt(encryPwd);
                }
            }
        }
        //记住密码
        bool annalPassword = true;
        public bool AnnalPassword
        {
            get { return annalPassword; }
            set
            {
                annalPassword = value;
                RaisePropertyChanged("AnnalPassword");
            }
        }
        //自动登录
        bool autoLogin = true;
        public bool AutoLogin
        {
            get { return autoLogin; }
            set
            {
                autoLogin = value;
                RaisePropertyChanged("AutoLogin");
            }
        }
        //用户头像
        string userFace;
        public string UserFace
        {
            get { return userFace; }
            set
            {
                userFace = value;
                RaisePropertyChanged("UserFace");
            }
        }
        //传过来的操作类型（1 切换用户，0 登录）
        int operateType = 0;
        /// <summary>
        /// Unlike the other properties, this raises no change notification; it is read only when
        /// the window loads, where a value of 0 lets auto-login start.
        /// </summary>
        public int OperateType
        {
            get { return operateType; }
            set
            {
                operateType = value;
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// 登录命令
        /// </summary>
        public ICommand LoginCommand
        {

            // Each read of a command property builds a new RelayCommand; the login path starts
            // with input validation in LoginOn, not with the request itself.
            get
            {
                return new RelayCommand(() =>
                {
                    LoginOn();

                });
            }
        }

        /// <summary>
        /// 取消登录命令
        /// </summary>
        public ICommand CancelLoginCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Cancelling only marks the current attempt, so its continuation discards the
                    // reply; once the task has started, the HTTP post itself keeps running.
                    cts.Cancel();
                    // ConfigBase.UserAccount is reset to the last account saved in the INI file.
                    // The teacher name and photo are restored only when the name in the box is
                    // that same account; otherwise ConfigBase keeps whatever name and photo it
                    // already had.
                    ConfigBase.UserAccount = iniHelper.ReadString("最后登录人", "LastLoginUser", string.Empty);
                    if (userName == ConfigBase.UserAccount)
                    {
                        ConfigBase.TeacherName = iniHelper.ReadString(userName, "TeacherName", string.Empty);
                        ConfigBase.TeacherPhoto = iniHelper.ReadString(userName, "TeacherPhoto", string.Empty);
                        UserFace = ConfigBase.TeacherPhoto;
                        ConfigBase.IsLogin = false;
                    }
                    CancelLogin();
                });
            }
        }

        /// <summary>
        /// 登录窗口加载命令
        /// </summary>
        public ICommand LoginWindowLoadedCommand
        {
            get
            {
                // The command parameter must be the LoginWindow itself, since the cast throws for
                // anything else.
                return new RelayCommand<object>((x) =>
                {
                    //获取当前登录窗口
                    loginWindow = (LoginWindow)x;
                    storyboardLogin = (Storyboard)loginWindow.FindResource("StoryboardLogin");
                    storyboardLogin.Completed += new EventHandler(storyboardLogin_Completed);
                    storyboardCancelLogin = (Storyboard)loginWindow.FindResource("StoryboardCancelLogin");

                    passwordBox = (System.Windows.Controls.PasswordBox)loginWindow.FindName("passwordBox");
                    btnCancel = (System.Windows.Controls.Button)loginWindow.FindName("btnCancel");

                    //初始化持久化访问类
                    iniHelper = new IniHelper(ConfigBase.AppUserInfoIniFilePath);
                    // The saved flags come from the section of the last logged-in account.
                    // Convert.ToBoolean accepts only "True" or "False" in any letter case, and a
                    // missing key falls back to "False".
                    string lastUserAccount = iniHelper.ReadString("最后登录人", "LastLoginUser", string.Empty);
                    AnnalPassword = Convert.ToBoolean(iniHelper.ReadString(lastUserAccount, "AnnalPassword", "False"));
                    AutoLogin = Convert.ToBoolean(iniHelper.ReadString(lastUserAccount, "AutoLogin", "False"));

                    // The cache root falls back to the roaming application data folder when the
                    // last account has no saved CacheRootPath.
                    ConfigBase.CacheRootPath= iniHelper.ReadString(lastUserAccount, "CacheRootPath",Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                    ConfigBase.ResetCacheRootPath();
                    if (annalPassword )
                    {
                        // Setting UserName already loads the photo and password from the section
                        // named by the stored name. The two reads below repeat that from the last
                        // account's section, which is the same section whenever the stored name
                        // equals the section key.
                        UserName = iniHelper.ReadString(lastUserAccount, "UserName", string.Empty);
                        string encryPwd = iniHelper.ReadString(lastUserAccount, "Password", string.Empty);
                        passwordBox.Password = DESEncryptHelper.Decrypt(encryPwd);
                        UserFace = iniHelper.ReadString(lastUserAccount, "TeacherPhoto", string.Empty);
                    }

                    //如果不是切换用户，且设置为自动登录时触发点击登录
                    if (operateType == 0 && autoLogin)
                    {
                        // Auto-login goes through the same validation, so with no saved name or
                        // password it only shows the missing-input message.
                        LoginOn();
                    }
                });
            }
        }

        /// <summary>
        /// 关闭窗口命令
        /// </summary>
        public ICommand BtnCloseCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    CloseWindow();
                });
            }
        }
        #endregion

        #region Action
        /// <summary>
        /// 登录动画完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void storyboardLogin_Completed(object sender, EventArgs e)
        {
            // A fresh token source is made for each attempt, and CancelLoginCommand cancels
            // whichever one is current.
            cts = new CancellationTokenSource();
            // The request is built and posted off the UI thread. The password is sent as its MD5
            // value, together with the machine's hardware code, OS version, app id and this
            // assembly's version.
            Task<LoginResultModel> uiTask = new Task<LoginResultModel>(() =>
            {
                LoginModel currentModel = new LoginModel()
                {
                    UserName = userName.Trim(),
                    Password = MD5EncryptHelper.Encry(passwordBox.Password),
                    DeviceId = ComputerHelper.GetHardwareCode(),
                    OSName = ComputerHelper.GetOSVersion(),
                    AppId = APIHelper.AppID,
                    VersionName = Assembly.GetExecutingAssembly().GetName().Version.ToString()
                };
                object returnValue = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.ValidLogin, JsonHelper.ToJson(currentModel));
                // A null reply from APIHelper.Post yields a null result, which the continuation
                // reports as a connection timeout.
                if (returnValue != null)
                {
                    LoginResultModel loginModel = returnValue.ToString().ToObject<LoginResultModel>();
                    return loginModel;
                }
                else
                {
                    return null;
                }
            }, cts.Token);
            // The continuation runs whether the task completed, faulted or was cancelled before
            // starting. If the user cancelled in the meantime it does nothing, because
            // CancelLoginCommand has already played the cancel animation.
            uiTask.ContinueWith((t) =>
            {
                if (!cts.IsCancellationRequested)
                {
                    // Both a faulted task, for example when the post throws, and a null reply end
                    // in the ConnectTimeout message.
                    if(t.Status == TaskStatus.RanToCompletion && t.Result != null)
                    {
                        LoginResultModel teacherLoginModel = t.Result;
                        // The outcome touches windows and controls, so it is queued onto the login
                        // window's UI thread.
                        loginWindow.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            switch (teacherLoginModel.LoginStatus)
                            {
                                case E_LoginResult.UserNameError:
                                    IxroVoMessageBox.Show(Application.Current.Resources["UserNoExist"].ToString() + "！");

                                    CancelLogin();

                                    break;
                                case E_LoginResult.PasswordError:
                                    IxroVoMessageBox.Show(Application.Current.Resources["PwdError"].ToString() + "！");
                                    CancelLogin();

                                    break;
                                // NoAuth and OutOfDate still count as a successful login; a status
                                // with no case here takes no action.
                                case E_LoginResult.NoAuth:
                                case E_LoginResult.OutOfDate:
                                    LoginSuccess(teacherLoginModel);
                                    break;
                                // For an unrecognised device the login animation is reversed and
                                // the device-activation window opens. That window is owned by the
                                // login window so it stays above it, and closing it reactivates
                                // the login window through window_Closed.
                                case E_LoginResult.InvalidPlatformDevice:
                                    CancelLogin();
                                    DeviceActiveTipWindow deviceActiveTipWindow = new DeviceActiveTipWindow(teacherLoginModel.TeacherId);
                                    deviceActiveTipWindow.Closed += new EventHandler(window_Closed);
                                    deviceActiveTipWindow.Owner = loginWindow;
                                    deviceActiveTipWindow.Show();
                                    break;
                            }
                        }));
                    }
                    else
                    {
                        loginWindow.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IxroVoMessageBox.Show(Application.Current.Resources["ConnectTimeout"].ToString());
                            CancelLogin();
                        }));
                    }
                    
                }
            });
            uiTask.Start();
        }

        void window_Closed(object sender, EventArgs e)
        {
            // Brings the login window back to the front after the device-activation window it owns
            // has closed.
            loginWindow.Activate();
        }
        /// <summary>
        /// 点击登录
        /// </summary>
        void LoginOn()
        {
            // The login animation starts only when there is a user name and a non-blank password;
            // the request itself is sent from that animation's Completed handler.
            if( string.IsNullOrWhiteSpace(userName))
            {
                IxroVoMessageBox.Show(Application.Current.Resources["InputUserName"].ToString() + "！");
            }
            else if (string.IsNullOrEmpty(passwordBox.Password.Trim()))
            {
                IxroVoMessageBox.Show(Application.Current.Resources["InputUserPwd"].ToString() + "！");
            }
            else
                storyboardLogin.Begin();
        }

        /// <summary>
        /// 登录成功
        /// </summary>
        void LoginSuccess(LoginResultModel iModel)
        {
            //设置配置类的登录人配置信息
            ConfigBase.UserAccount = userName;
            // Teacher details and the API token from the reply go into ConfigBase, and the token
            // is also handed to APIHelper for later calls.
            ConfigBase.TeacherId = iModel.TeacherId;
            ConfigBase.TeacherName = iModel.TeacherName;
            ConfigBase.TeacherPhoto = iModel.HeadPhoto;
            //接口访问令牌
            ConfigBase.JWTToken = APIHelper.JwtToken = iModel.Token;
            UserFace = ConfigBase.TeacherPhoto;
            ConfigBase.IsLogin = true;
            string password = passwordBox.Password.Trim();
            //写入ini文件
            password = DESEncryptHelper.Encrypt(password);
            // AnnalPassword is always written, so the next load reads this user's choice;
            // LastLoginUser then points the next window load at this section.
            iniHelper.WriteString(userName, "AnnalPassword", annalPassword.ToString());
            //登录时保存下该用户的头像地址
            iniHelper.WriteString(userName, "TeacherName", ConfigBase.TeacherName);
            iniHelper.WriteString(userName, "TeacherPhoto", ConfigBase.TeacherPhoto);
            //保存缓存文件夹位置
            iniHelper.WriteString(userName, "CacheRootPath", ConfigBase.CacheRootPath);
            iniHelper.WriteString("最后登录人", "LastLoginUser", userName);
            // Without remember-password, the saved name and encrypted password are removed, so
            // nothing can be refilled from them later, including through the UserName setter.
            if (annalPassword)
            {
                iniHelper.WriteString(userName, "UserName", userName.Trim());
                iniHelper.WriteString(userName, "Password", password);
            }
            else
            {
                iniHelper.DeleteKey(userName, "UserName");
                iniHelper.DeleteKey(userName, "Password");
            }


            //设置脱机限制项
            DateTime lastRunTime = DateTime.Parse(iniHelper.ReadString("OfflineLimit", "LastRunTime", DateTime.Now.ToString()));
            // The offline limit is ten days after LastRunTime, or ten days after now when that key
            // is missing: a LastRunTime of day D at 10:00 gives a LimitTime of day D+10 at 10:00.
            // Both values are parsed and written in the current culture's format.
            iniHelper.WriteString("OfflineLimit", "LimitTime", lastRunTime.AddDays(10).ToString());

            //记录是否自动登录
            if (autoLogin)
            {
                // AutoLogin is written only when it is set; deleting the key makes the next load
                // read the default "False".
                iniHelper.WriteString(userName, "AutoLogin", autoLogin.ToString());
            }
            else
            {
                iniHelper.DeleteKey(userName, "AutoLogin");
            }
            //关闭窗口
            CloseWindow();


        }

        /// <summary>
        /// 取消登录
        /// </summary>
        void CancelLogin()
        {
            //设置离线状态
            ConfigBase.IsLogin = false;
            // Only the login flag is cleared and the reverse animation played; the window stays
            // open for another attempt.
            storyboardCancelLogin.Begin();
        }

        /// <summary>
        /// 关窗口
        /// </summary>
        void CloseWindow()
        {
            //关闭登录窗口
            loginWindow.Close();
        }
        #endregion
    }
}
