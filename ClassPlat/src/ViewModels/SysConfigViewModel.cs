/*
 * Backs the system settings window, covering remember-password, auto-login, the cache folder, the
 * interface language, password changes, and measuring or clearing the cache. The loaded command
 * has to run first. It captures the window, finds the three password boxes and creates the INI
 * helper that the setters and the other commands then use. Per-user settings are read from and
 * written to the INI file under a section named after the last login user. Sizing and clearing the
 * cache run on background threads that walk the folder tree recursively and send each size change
 * back through the window's dispatcher.
 */
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.IO;
using System.Threading;
using System.Windows.Threading;
using System.Linq;
using Microsoft.VisualBasic;

using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CustomControlLibrary;
using ClassPlat.Models;
using ClassPlat.Views;
using IxroVo.CoreLibrary.Models;

namespace ClassPlat.ViewModels
{
    public class SysConfigViewModel : ViewModelBase
    {
        /// <summary>
        /// Stays null until the loaded command creates it. Setters only reach it once lastLoginUser
        /// is non-empty or a language is selected, and both of those happen after load.
        /// </summary>
        IniHelper iniHelper;
        SysConfigWindow sysConfigWindow;
        PasswordBox pBoxOldPwd, pBoxPwd, pBoxSecondPwd;
        /// <summary>
        /// Running byte total that the size scan and the delete pass both change from worker
        /// threads. CacheSize is always formatted from this value.
        /// </summary>
        long fileTotalSize = 0;
        bool annalPassword = true, autoLogin = true;
        /// <summary>
        /// cacheSize keeps showing "0K" until the scan finds at least one file.
        /// </summary>
        string lastLoginUser, cacheSize = "0K", cacheRootPath;

        #region 属性
        public string CacheRootPath
        {
            get { return cacheRootPath; }
            // Every assignment, including the one made during load, also pushes the value into
            // ConfigBase and calls ResetCacheRootPath. The setting therefore changes for the
            // shared configuration, not just for the binding.
            set
            {
                cacheRootPath = value;
                RaisePropertyChanged("CacheRootPath");
                ConfigBase.CacheRootPath = value;
                ConfigBase.ResetCacheRootPath();
            }
        }
        /// <summary>
        /// 保存密码
        /// </summary>
        public bool AnnalPassword
        {
            get { return annalPassword; }
            set
            {
                annalPassword = value;
                RaisePropertyChanged("AnnalPassword");
                // The user name is the INI section, so nothing is written while it is null or
                // empty. The checkbox still changes, but the choice is not saved.
                if (lastLoginUser != null && lastLoginUser.Length > 0)
                {
                    iniHelper.WriteString(lastLoginUser, "AnnalPassword", annalPassword.ToString());
                }
            }
        }
        /// <summary>
        /// 下次自动登录
        /// </summary>
        public bool AutoLogin
        {
            get { return autoLogin; }
            set
            {
                autoLogin = value;
                RaisePropertyChanged("AutoLogin");
                if (lastLoginUser != null && lastLoginUser.Length > 0)
                {
                    iniHelper.WriteString(lastLoginUser, "AutoLogin", autoLogin.ToString());
                }
            }
        }
        /// <summary>
        /// 缓存大小
        /// </summary>
        public string CacheSize
        {
            get { return cacheSize; }
            set
            {
                cacheSize = value;
                RaisePropertyChanged("CacheSize");
            }
        }

        /// <summary>
        /// Items are added in place. The setter raises no change notification, so bindings follow
        /// the collection's own add events.
        /// </summary>
        ObservableCollection<LanguageModel> languageList = new ObservableCollection<LanguageModel>();
        public ObservableCollection<LanguageModel> LanguageList
        {
            get { return languageList; }
            set { languageList = value; }
        }

        LanguageModel selectedLanguage;

        public LanguageModel SelectedLanguage
        {
            get { return selectedLanguage; }
            set
            {
                selectedLanguage = value;
                RaisePropertyChanged("SelectedLanguage");
                // A null selection is ignored, so a saved language code that is not in the list
                // leaves the current dictionary loaded.
                if (selectedLanguage != null)
                {
                    ToggleLanguage();
                }
            }
        }
        #endregion
        #region 命令
        /// <summary>
        /// 窗体加载命令
        /// </summary>
        public ICommand SysConfigWindowLoadedCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    // Blurs the first application window behind this dialog. BtnCloseCommand
                    // removes the effect again.
                    Application.Current.Windows[0].Effect = new System.Windows.Media.Effects.BlurEffect()
                    {
                        Radius = 6,
                        KernelType = System.Windows.Media.Effects.KernelType.Gaussian
                    };

                    // The command parameter must be the SysConfigWindow itself. The password boxes
                    // are found by name in it, and the cast throws for any other argument.
                    sysConfigWindow = (SysConfigWindow)x;
                    pBoxOldPwd = (PasswordBox)sysConfigWindow.FindName("pBoxOldPwd");
                    pBoxPwd = (PasswordBox)sysConfigWindow.FindName("pBoxPwd");
                    pBoxSecondPwd = (PasswordBox)sysConfigWindow.FindName("pBoxSecondPwd");
                    iniHelper = new IniHelper(ConfigBase.AppUserInfoIniFilePath);
                    // Falls back to an empty string when no last login is recorded. In that case
                    // the setters below skip writing back.
                    lastLoginUser = iniHelper.ReadString("最后登录人", "LastLoginUser", string.Empty);
                    // Values are stored as the text of bool.ToString, such as "True", and
                    // Convert.ToBoolean parses them. "False" is used when the key is missing.
                    AnnalPassword = Convert.ToBoolean(iniHelper.ReadString(lastLoginUser, "AnnalPassword", "False"));
                    AutoLogin = Convert.ToBoolean(iniHelper.ReadString(lastLoginUser, "AutoLogin", "False"));
                    // Going through the property means ConfigBase.ResetCacheRootPath is also
                    // called here.
                    CacheRootPath = ConfigBase.CacheRootPath;
                    // Only starts a background scan. CacheSize rises asynchronously as files are
                    // counted.
                    GetDirSize();

                    // Runs after iniHelper exists, because selecting a language writes the choice
                    // through it.
                    GetLanguageList();
                });
            }
        }
        /// <summary>
        /// 窗体关闭按钮命令
        /// </summary>
        public ICommand BtnCloseCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Clears the blur set in the loaded command before closing.
                    Application.Current.Windows[0].Effect = null;
                    sysConfigWindow.Close();
                });
            }
        }
        /// <summary>
        /// 更改目录命令
        /// </summary>
        public ICommand ChangeDirCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();

                    // The picker opens at the current cache root. A chosen path gets a trailing
                    // backslash if it lacks one, so C:\Cache becomes C:\Cache\.
                    fbd.SelectedPath = cacheRootPath;
                    fbd.ShowNewFolderButton = true;
                    if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        if (!fbd.SelectedPath.EndsWith("\\"))
                        {
                            CacheRootPath = fbd.SelectedPath + "\\";
                        }
                        else
                        {
                            CacheRootPath = fbd.SelectedPath;
                        }
                        // Saved under the last login user's section, like the other per-user
                        // settings.
                        iniHelper.WriteString(lastLoginUser, "CacheRootPath", cacheRootPath);
                    }
                });
            }
        }
        /// <summary>
        /// 打开目录命令
        /// </summary>
        public ICommand OpenDirCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Explorer is only launched for a folder that exists; otherwise a localized
                    // message is shown.
                    if (Directory.Exists(cacheRootPath))
                    {
                        System.Diagnostics.Process.Start("Explorer.exe", string.Format("{0}", cacheRootPath));
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["FolderNoExsit"].ToString() + "！");
                    }
                });
            }
        }
        /// <summary>
        /// 清空目录命令
        /// </summary>
        public ICommand ClearCacheCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ClearDir();
                });
            }
        }
        /// <summary>
        /// 保存密码命令
        /// </summary>
        public ICommand SavePasswordCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Checks run in order and stop at the first failure. They test that the old
                    // password is present and at least 6 characters, then the same for the new
                    // password and its repeat, then that the two new entries match. All lengths
                    // are measured after trimming, so "  abc  " counts as 3 characters and is
                    // rejected.
                    if (pBoxOldPwd.Password.Trim().Length <= 0)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["PleaseInputOldPwd"].ToString() + "！");
                        return;
                    }
                    if (pBoxOldPwd.Password.Trim().Length < 6)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["OldPwdLimit"].ToString() + "！");
                        return;
                    }
                    if (pBoxPwd.Password.Trim().Length <= 0)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["PleaseInputNewPwd"].ToString() + "！");
                        return;
                    }
                    if (pBoxPwd.Password.Trim().Length < 6)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["NewPwdLimit"].ToString() + "！");
                        return;
                    }
                    if (pBoxSecondPwd.Password.Trim().Length <= 0)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["PleaseInputNewPwdAgain"].ToString() + "！");
                        return;
                    }
                    if (pBoxSecondPwd.Password.Trim().Length < 6)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["NewPwdLimit"].ToString() + "！");
                        return;
                    }
                    if (pBoxPwd.Password.Trim() != pBoxSecondPwd.Password.Trim())
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["PwdDifference"].ToString() + "！");
                        return;
                    }

                    // The trimmed values are sent, so spaces around the typed text are not part of
                    // either password.
                    UpdatePasswordModel updatePasswordModel = new UpdatePasswordModel()
                    {
                        TeacherId = ConfigBase.TeacherId,
                        OldPassword = pBoxOldPwd.Password.Trim(),
                        newPassword = pBoxPwd.Password.Trim()
                    };

                    // Posts the JSON to the configured API URL. A null result takes the generic
                    // UpdatePwdError branch below.
                    object result = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.UpdatePassword, JsonHelper.ToJson(updatePasswordModel),null,null);

                    if (result !=null)
                    {
                        string message = Application.Current.Resources["UpdatePwdError"].ToString() + "！";
                        // "0" shows OldPwdError, "1" UpdatePwdSuccess and "2" UpdatePwdFail. Any
                        // other reply keeps the UpdatePwdError message set just above.
                        switch (result.ToString())
                        {
                            case "0":
                                message = Application.Current.Resources["OldPwdError"].ToString() + "！";
                                break;
                            case "1":
                                message = Application.Current.Resources["UpdatePwdSuccess"].ToString() + "！";
                                break;
                            case "2":
                                message = Application.Current.Resources["UpdatePwdFail"].ToString() + "！";
                                break;
                        }
                        IxroVoMessageBox.Show(message);
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["UpdatePwdError"].ToString() + "！");
                    }
                });
            }
        }

        #endregion
        #region 方法
        /// <summary>
        /// 获取语言列表
        /// </summary>
        private void GetLanguageList()
        {
            // Only zh-CN is listed, so any other saved code matches nothing and SelectedLanguage
            // becomes null.
            languageList.Add(new LanguageModel
            {
                LanguageValue = "zh-CN",
                LanguageName = "简体中文"
            });

            // The language is kept in its own INI section, shared by all users, and defaults to
            // zh-CN.
            string lang = iniHelper.ReadString("Language", "SelectedLanguage", "zh-CN");
            // Assigning through the property runs ToggleLanguage, which loads the dictionary and
            // writes the same code back to the INI.
            SelectedLanguage = languageList.FirstOrDefault(t => t.LanguageValue == lang);
        }
        /// <summary>
        /// 切换语言
        /// </summary>
        private void ToggleLanguage()
        {
            try
            {
                Application.Current.Resources.MergedDictionaries[0] = new ResourceDictionary()
                {
                    Source = new Uri("pack://application:,,,/lang/" + selectedLanguage.LanguageValue + ".xaml", System.UriKind.RelativeOrAbsolute)
                };
                // Written only after the dictionary loads without error. If loading fails, the
                // exception is logged and the previously stored choice stays.
                iniHelper.WriteString("Language", "SelectedLanguage", selectedLanguage.LanguageValue);
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(SysConfigViewModel), ex);
            }
        }

        /// <summary>
        /// 获取目录大小
        /// </summary>
        private void GetDirSize()
        {
            Thread subThread = new Thread(delegate()
            {
                // Measures only the platform subfolder under the cache root, the same folder that
                // ClearDir deletes.
                string dirPath = cacheRootPath + "\\" + ConfigBase.PlatName;
                if (Directory.Exists(dirPath))
                {
                    GetAllFiles(dirPath);
                }
            });
            // A background thread, so an unfinished scan does not keep the process alive at exit.
            subThread.IsBackground = true;
            subThread.Start();
        }
        /// <summary>
        /// 获取文件夹下所有目录文件信息
        /// </summary>
        /// <param name="dirPath">文件夹路径</param>
        private void GetAllFiles(string dirPath)
        {
            try
            {
                // Walks depth-first, adding file lengths in this folder and then recursing into
                // each subfolder. An exception ends this folder's scan and is logged here, and the
                // caller's loop then moves on to the next sibling.
                DirectoryInfo dirInfo = new DirectoryInfo(dirPath);

                foreach (FileInfo file in dirInfo.GetFiles())
                {
                    fileTotalSize += file.Length;
                    // Queues one UI update per file. Each update reads fileTotalSize when it runs,
                    // so the shown size may already include files counted later.
                    sysConfigWindow.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        CacheSize = FileHelper.GetFileSize(fileTotalSize);
                    }));
                }

                foreach (DirectoryInfo subDir in dirInfo.GetDirectories())
                {
                    GetAllFiles(subDir.FullName);//迭代子目录
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.Error(this.GetType(), ex);
            }
        }
        /// <summary>
        /// 清空文件夹
        /// </summary>
        private void ClearDir()
        {
            Thread subThread = new Thread(delegate()
            {
                string dirPath = cacheRootPath + "\\" + ConfigBase.PlatName;
                if (Directory.Exists(dirPath))
                {
                    DeleteAllFiles(dirPath);
                }
            });
            subThread.IsBackground = true;
            subThread.Start();
        }
        /// <summary>
        /// 删除文件夹下所有目录文件
        /// </summary>
        /// <param name="dirPath">文件夹路径</param>
        private void DeleteAllFiles(string dirPath)
        {
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(dirPath);

                // Deletes files first, then recurses into subfolders, then deletes the folder
                // itself. This order matters because DirectoryInfo.Delete without recursion throws
                // on a folder that is not empty.
                FileSystemInfo[] fileSystems = dirInfo.GetFileSystemInfos();//获取文件夹下所有文件目录

                if (fileSystems.Length > 0)
                {
                    FileInfo[] files = dirInfo.GetFiles();
                    if (files.Length > 0)
                    {
                        foreach (FileInfo file in files)
                        {
                            file.Delete();
                            // Subtracts each deleted file from the running total and clamps it at
                            // zero. If the scan had counted less than is deleted, the shown size
                            // stays at 0 instead of going negative.
                            fileTotalSize -= file.Length;
                            if (fileTotalSize < 0)
                            {
                                fileTotalSize = 0;
                            }
                            // Like the scan, this sends each change to the UI thread, because
                            // CacheSize is bound to the window.
                            sysConfigWindow.Dispatcher.BeginInvoke(new Action(delegate
                            {
                                CacheSize = FileHelper.GetFileSize(fileTotalSize);
                            }));
                        }
                    }
                    DirectoryInfo[] subDirs = dirInfo.GetDirectories();
                    if (subDirs.Length > 0)
                    {
                        foreach (DirectoryInfo subDir in subDirs)
                        {
                            DeleteAllFiles(subDir.FullName);//递归删除子目录
                        }
                    }
                }
                // At the top level this also removes the platform folder itself. Any exception
                // earlier in the try block skips this step, so the folder and whatever was not yet
                // deleted remain, and the error is logged.
                dirInfo.Delete();//删除空文件夹
            }
            catch (System.Exception ex)
            {
                LogHelper.Error(this.GetType(), ex);
            }
        }

        #endregion
    }
}
