/*
 * Shows a draw book's pages as images, loading the page list first from the API cache and then
 * from the server. The constructor points the shared SharePluginConfig at this window's viewer and
 * switches the control type to BookControl; closing the window restores the saved type and clears
 * the viewer. LoadBookPhotoList chains tasks so the cached list appears first, and the server list
 * replaces it only when its JSON differs. AddBookPhotoItem maps entries to page models, and
 * LoadImages rebuilds the viewer items, fetching each image in the background.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using IxroVo.CoreLibrary.Models;
using IxroVo.DrawBookPlugin.Models;
using System.Threading.Tasks;
using IxroVo.CustomControlLibrary;
using IxroVo.SharePluginLibrary;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CoreLibrary.CoreBase;

namespace IxroVo.DrawBookPlugin.Views
{
    /// <summary>
    /// ReadDrawBookWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReadDrawBookWindow : Window
    {
        /// <summary>
        /// 控件类型
        /// </summary>
        private IxroVo.CoreLibrary.Models.ControlledTypes controlType = SharePluginConfig.ControlType;
        /// <summary>
        /// 画本id (its pages are kept under DrawbookPageDirectory\画本id)
        /// </summary>
        private string drawBookId;
        public ReadDrawBookWindow()
        {
            InitializeComponent();
            this.Closed += ReadDrawBookWindow_Closed;
        }

        /// <summary>
        /// 浏览器构造
        /// </summary>
        public ReadDrawBookWindow(string iDrawBookId)
            : this()
        {
            // The controlType field initializer has already run here, so it holds the control type
            // that was in effect before this window; the Closed handler puts it back.
            SharePluginConfig.ControlType = IxroVo.CoreLibrary.Models.ControlledTypes.BookControl;
            SharePluginConfig.BookControl = this.bookViewer;
            // This must be set before loading, because LoadImages later passes drawBookId to
            // DrawBookPageCache to locate each page's file.
            drawBookId = iDrawBookId;
            LoadBookPhotoList(iDrawBookId);
        }

        /// <summary>
        /// 加载画本照片列表
        /// </summary>
        /// <param name="iDrawBookId">画本id</param>
        private void LoadBookPhotoList(string iDrawBookId)
        {
            //开启资源加载线程，加载缓存数据
            Task<ReturnDicModel> taskResult = Task.Factory.StartNew(() =>
            {
                Dictionary<string, string> paraDic = new Dictionary<string, string>();
                paraDic.Add("bookId", iDrawBookId);
                // An empty cached response yields null, which the UI continuation skips; the
                // server stage still runs either way.
                string jsonValue = APIHelper.GetCache(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetDrawbookPhotoList, paraDic);
                if (!string.IsNullOrEmpty(jsonValue))
                {
                    List<IxroVo.CoreLibrary.Models.DrawbookImageModel> bookPhotoList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.DrawbookImageModel>>(jsonValue);
                    // A cached list is flagged as differing from the cache, so AddBookPhotoItem
                    // always shows it.
                    return new ReturnDicModel(bookPhotoList, jsonValue, false);
                }
                return null;
            }).ContinueWith((t) =>
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddBookPhotoItem(t.Result);

                    }

                }));
                // The cached result is passed on so the server stage can compare its JSON against
                // it.
                return t.Result;
            });

            //开启资源加载线程，加载服务器数据
            Task<ReturnDicModel> taskResult2 = taskResult.ContinueWith((t) =>
            {
                Dictionary<string, string> paraDic = new Dictionary<string, string>();
                paraDic.Add("bookId", iDrawBookId);
                object jsonValue = APIHelper.Get(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.GetDrawbookPhotoList, paraDic);
                if (jsonValue != null)
                {
                    List<IxroVo.CoreLibrary.Models.DrawbookImageModel> bookPhotoList = JsonHelper.ToObject<List<IxroVo.CoreLibrary.Models.DrawbookImageModel>>(jsonValue.ToString());
                    // This is true only when a cached result exists and its JSON text equals the
                    // server's exactly. Identical strings skip the rebuild, while any change, even
                    // whitespace, rebuilds every page.
                    return new ReturnDicModel(bookPhotoList, jsonValue.ToString(), t.Result != null && jsonValue.ToString() == t.Result.JsonValue);
                }
                return null;
            });
            //更新服务器数据到界面上
            taskResult2.ContinueWith((t) =>
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.Result != null)
                    {
                        AddBookPhotoItem(t.Result);
                    }
                    else
                    {
                        // A null server result shows the failure message even when pages from the
                        // cache are already on screen.
                        IxroVoMessageBox.Show(Application.Current.Resources["LoadDataFail"].ToString());
                    }

                }));
            });


        }

        /// <summary>
        /// 将照片添加到Item中
        /// </summary>
        /// <param name="result"></param>
        private void AddBookPhotoItem(ReturnDicModel result)
        {
            //如果内容和缓存内容不一样，则加载
            if (result.IsSameWithCache == false)
            {
                List<BookPhotoModel> bookPhotoList = new List<BookPhotoModel>();
                // Vaule holds the list type that both loading stages put into it.
                foreach (IxroVo.CoreLibrary.Models.DrawbookImageModel item in (List<DrawbookImageModel>)result.Vaule)
                {
                    BookPhotoModel bookPhotoModel = new BookPhotoModel();
                    bookPhotoModel.Id = item.Id;
                    // Pages keep the order in which the list arrived; OrderNum is copied but not
                    // used for sorting here.
                    bookPhotoModel.BookPhotoIndex = item.OrderNum;
                    bookPhotoList.Add(bookPhotoModel);
                    bookPhotoModel.BookPhotoUrl = item.ImagePath;
                }
                LoadImages(bookPhotoList);
            }
        }

        private void LoadImages(List<BookPhotoModel> iList)
        {
            int i = 0;
            // A server list that differs from the cached one replaces the pages shown from the cache.
            this.bookViewer.Items.Clear();
            foreach (BookPhotoModel item in iList)
            {
                // Each page gets its image control at once; only its source URL is filled in when
                // the background fetch finishes.
                IxroVoImage ejImage = new IxroVoImage();
                // The page is shown from its file under DrawbookPageDirectory, fetched first when missing.
                Task.Factory.StartNew(() => DrawBookPageCache.FromUrl(drawBookId, item.Id, item.BookPhotoUrl))
                    .ContinueWith(t => this.Dispatcher.BeginInvoke(new Action(() => ejImage.EJImageUrl = t.Result)));
                ejImage.DecodePixelWidth = 1080;
                ejImage.DefaultImageHeight = 250;
                ejImage.DefaultImageWidth = 250;
                ejImage.Stretch = Stretch.Uniform;
                // Pages alternate sides by position: index 0 aligns left, 1 right, 2 left, and so
                // on.
                if (i % 2 == 0)
                {
                    ejImage.HorizontalAlignment = HorizontalAlignment.Left;
                }
                else
                {
                    ejImage.HorizontalAlignment = HorizontalAlignment.Right;
                }
                i++;
                this.bookViewer.Items.Add(ejImage);
                //添加图片项以后刷新界面
                ConfigBase.DoEvents();

            }
            // The shade is hidden once every item is added, even though page images may still be
            // arriving from their fetches.
            this.shadeBorder.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// 关闭画本预览窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReadDrawBookWindow_Closed(object sender, EventArgs e)
        {
            // This leaves SharePluginConfig no longer pointing at this window's viewer once the
            // window has closed.
            SharePluginConfig.ControlType = this.controlType;
            SharePluginConfig.BookControl = null;
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
