/*
 * Drives an appraisal dialog. Once the window's loaded command hands over the AppraiseWindow, the
 * view model shows its single or multiple panel and fills AppraiseGroupList, first from the cached
 * API response and then from a live call, changing the list only on the window's dispatcher. As
 * the user clicks levels, OneAppraiseCommand keeps one selected level per appraisal item and
 * adjusts the Highest, High and Lowerest counters. OKCommand copies every selected level into the
 * window's SelectedLevelList and closes the dialog with a true result, while CloseCommand closes
 * it with false. The window reference is shared state, so the loaded command must run before any
 * other command.
 */
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.Models.Record;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary.Models;
using IxroVo.SharePluginLibrary.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace IxroVo.SharePluginLibrary.ViewModels.MainPageViewModel
{
    public class AppraiseViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only by AppraiseWindowLoadedCommand. The other commands and the load continuations
        /// dereference it, so they depend on that command having run.
        /// </summary>
        AppraiseWindow appraiseWindow;

        private ObservableCollection<AppraiseGroupModel> appraiseGroupList;

        /// <summary>
        /// Created on first read and never replaced, so a view bound to it keeps the same instance
        /// while AddAppraiseTypeItem clears and refills it.
        /// </summary>
        public ObservableCollection<AppraiseGroupModel> AppraiseGroupList
        {
            get
            {
                if (appraiseGroupList == null)
                {
                    this.appraiseGroupList = new ObservableCollection<AppraiseGroupModel>();
                }
                return appraiseGroupList;
            }
        }

        private MainStudentInfoModel selectedStudent;

        /// <summary>
        /// Raises change notification on every set, even when the value is unchanged; the same
        /// holds for the other properties here.
        /// </summary>
        public MainStudentInfoModel SelectedStudent
        {
            get { return selectedStudent; }
            set
            {
                selectedStudent = value;
                base.RaisePropertyChanged(() => SelectedStudent);
            }
        }

        private List<MainStudentInfoModel> partSelectedStudentList;

        public List<MainStudentInfoModel> PartSelectedStudentList
        {
            get { return partSelectedStudentList; }
            set
            {
                partSelectedStudentList = value;
                base.RaisePropertyChanged(() => PartSelectedStudentList);
            }
        }

        private int selectedStudentCount;

        public int SelectedStudentCount
        {
            get { return selectedStudentCount; }
            set
            {
                selectedStudentCount = value;
                base.RaisePropertyChanged(() => SelectedStudentCount);
            }
        }

        /// <summary>
        /// Starts at zero and in this class is changed only by OneAppraiseCommand. Together with
        /// High and Lowerest, it counts the currently selected levels by kind.
        /// </summary>
        private int highest = 0;
        /// <summary>
        /// 选中被评价人的星优数量
        /// </summary>
        public int Highest
        {
            get { return highest; }
            set
            {
                highest = value;
                this.RaisePropertyChanged("Highest");
            }
        }

        private int high = 0;
        /// <summary>
        /// 选中被评价人的优数量
        /// </summary>
        public int High
        {
            get { return high; }
            set
            {
                high = value;
                this.RaisePropertyChanged("High");
            }
        }

        private int lowerest = 0;
        /// <summary>
        /// 选中被评价人的良数量
        /// </summary>
        public int Lowerest
        {
            get { return lowerest; }
            set
            {
                lowerest = value;
                this.RaisePropertyChanged("Lowerest");
            }
        }

        public AppraiseViewModel()
        {
        }

        #region Commond
        public System.Windows.Input.ICommand AppraiseWindowLoadedCommand
        {
            get
            {
                // Expects the command parameter to be the AppraiseWindow itself, and the cast
                // throws for anything else. IsSingle picks which of the two panels becomes visible
                // before loading starts.
                return new RelayCommand<object>((x) =>
                {
                    appraiseWindow = (AppraiseWindow)x;
                    if (appraiseWindow.IsSingle)
                    {
                        appraiseWindow.spSingle.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        appraiseWindow.spMultiple.Visibility = Visibility.Visible;
                    }
                    LoadAppraiseList();
                });
            }
        }

        public System.Windows.Input.ICommand CloseCommand
        {
            get
            {
                // For a window shown as a dialog, setting DialogResult closes it and hands false
                // back to the caller.
                return new RelayCommand(() =>
                {
                    appraiseWindow.DialogResult = false;
                });
            }
        }

        public System.Windows.Input.ICommand OneAppraiseCommand
        {
            get
            {
                return new RelayCommand<object>((x) =>
                {
                    // The parameter is the clicked level. The handler reads its IsSelected as the
                    // new state and never changes it; it only reconciles the other levels and the
                    // counters.
                    LevelModel level = (LevelModel)x;
                    // The group is found by FieldId and the item by AppraiseItemId. If either
                    // lookup fails or a list is empty, nothing changes.
                    var singleType = AppraiseGroupList.FirstOrDefault(p => p.FieldId == level.FieldId);
                    if (singleType != null && singleType.AppraiseList != null && singleType.AppraiseList.Count > 0)
                    {
                        var singlewItem = singleType.AppraiseList.FirstOrDefault(p => p.Id == level.AppraiseItemId);
                        if (singlewItem != null && singlewItem.LevelList != null && singlewItem.LevelList.Count > 0)
                        {

                            if (level.IsSelected)
                            {
                                // Selection is kept to one level per item: another level still
                                // selected in the same item is found here, its counter is reduced
                                // and it is deselected. SingleOrDefault throws if two others were
                                // selected, so this rule must already hold on entry.
                                var oldLevel = singlewItem.LevelList.SingleOrDefault(p => p.IsSelected && p.Id != level.Id);
                                if (oldLevel != null)
                                {
                                    switch (oldLevel.Level)
                                    {
                                        case E_Level.Low:
                                            Lowerest--;
                                            break;
                                        case E_Level.High:
                                            High--;
                                            break;
                                        case E_Level.Highest:
                                            Highest--;
                                            break;
                                    }
                                    oldLevel.IsSelected = false;
                                }
                                // For example, if an item has High selected and Highest is
                                // clicked, High goes from 1 to 0 above and Highest goes from 0 to
                                // 1 here. A level value outside these three cases changes no
                                // counter.
                                switch (level.Level)
                                {
                                    case E_Level.Low:
                                        Lowerest++;
                                        break;
                                    case E_Level.High:
                                        High++;
                                        break;
                                    case E_Level.Highest:
                                        Highest++;
                                        break;
                                }
                            }
                            else
                            {
                                // Deselecting lowers only the clicked level's own counter; no
                                // other level is touched.
                                switch (level.Level)
                                {
                                    case E_Level.Low:
                                        Lowerest--;
                                        break;
                                    case E_Level.High:
                                        High--;
                                        break;
                                    case E_Level.Highest:
                                        Highest--;
                                        break;
                                }
                            }
                        }
                    }
                });
            }
        }

        public System.Windows.Input.ICommand OKCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Walks every group, item and level, copying each selected level into a new
                    // LevelModel. Its LevelName joins the group's FieldName and the level's
                    // LevelName with a dash, so group A and level Good give A-Good.
                    foreach (var single in AppraiseGroupList)
                    {
                        if (single.AppraiseList != null && single.AppraiseList.Count > 0)
                        {
                            foreach (var item in single.AppraiseList)
                            {
                                if (item.LevelList != null && item.LevelList.Count > 0)
                                {
                                    foreach (var level in item.LevelList)
                                    {
                                        if (level.IsSelected)
                                        {
                                            LevelModel lm = new LevelModel() { AppraiseItemId = item.Id, Id = level.Id, FieldId = single.FieldId, Level = level.Level, LevelName = string.Format("{0}-{1}", single.FieldName, level.LevelName) };
                                            // Appends to the window's list without clearing it, so
                                            // any entries already there stay.
                                            appraiseWindow.SelectedLevelList.Add(lm);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The dialog closes with true only when the list holds at least one level.
                    // Otherwise it stays open and shows the localized PleaseSelectAppraiseItem
                    // text.
                    if (appraiseWindow.SelectedLevelList.Count > 0)
                    {
                        appraiseWindow.DialogResult = true;
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["PleaseSelectAppraiseItem"].ToString());
                    }
                });
            }
        }
        #endregion

        /// <summary>
        /// 加载评价信息
        /// </summary>
        private void LoadAppraiseList()
        {
            // Reads the cached response for the current class off the UI thread. An empty cache or
            // a failing read gives null, and exceptions are logged, not rethrown. The cached list
            // is wrapped with false as the third argument, so AddAppraiseTypeItem will apply it.
            var task1 = Task<ReturnDicModel>.Factory.StartNew(() =>
            {
                try
                {
                    Dictionary<string, string> params1 = new Dictionary<string, string>();
                    params1.Add("classId", ConfigBase.CurrentClass.ClassId);
                    var cacheResult = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetAppraiseList, params1);
                    if (!string.IsNullOrEmpty(cacheResult))
                    {
                        var appraiseGroupList = JsonHelper.ToObject<List<AppraiseGroupModel>>(cacheResult);
                        return new ReturnDicModel(appraiseGroupList, cacheResult, false);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex);
                }
                return null;
            });
            // Applies the cached list on the window's dispatcher, because AppraiseGroupList is
            // bound to the view. It then passes the cache result on unchanged so the next step can
            // compare against it.
            var task3 = task1.ContinueWith((t) =>
            {
                appraiseWindow.Dispatcher.Invoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddAppraiseTypeItem(t.Result);
                    }
                }));
                return t.Result;
            });

            // Runs after the cache has been applied and fetches the same data live. The third
            // argument is true only when a cache result existed and its JsonValue text equals the
            // server response exactly, which lets AddAppraiseTypeItem skip rebuilding an identical
            // list.
            var task2 = task3.ContinueWith((t) =>
            {
                Dictionary<string, string> params1 = new Dictionary<string, string>();
                params1.Add("classId", ConfigBase.CurrentClass.ClassId);

                var result = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetAppraiseList, params1);
                if (result != null)
                {
                    var list = JsonHelper.ToObject<List<AppraiseGroupModel>>(result.ToString());
                    return new ReturnDicModel(list, result.ToString(), t.Result != null && result.ToString() == t.Result.JsonValue);
                }

                return null;
            });

            task2.ContinueWith((t) =>
            {
                // Back on the dispatcher, a null live result shows the LoadDataFail message even
                // if cached data is already on screen.
                appraiseWindow.Dispatcher.Invoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddAppraiseTypeItem(t.Result);
                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }
                }));
            });
        }

        /// <summary>
        /// Replaces the whole list instead of merging it. When IsSameWithCache is set, the list
        /// shown from the cache stays as it is, so selections made in the meantime survive. Vaule
        /// must hold a List of AppraiseGroupModel; otherwise the cast fails and the error is only
        /// logged.
        /// </summary>
        private void AddAppraiseTypeItem(ReturnDicModel result)
        {
            try
            {
                if (!result.IsSameWithCache)
                {
                    AppraiseGroupList.Clear();
                    foreach (var single in (List<AppraiseGroupModel>)result.Vaule)
                    {
                        AppraiseGroupList.Add(single);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }
    }
}
