/*
 * Lets a teacher whose login was rejected for an unrecognised device ask for this machine to be
 * activated. Quick-reason buttons fill the reason box. The commit button posts the teacher id,
 * hardware code and trimmed reason to the API and reports the outcome, and the window closes only
 * when the API returned a reply.
 */
using IxroVo.CoreLibrary.CoreBase;
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ClassPlat.Views
{
    /// <summary>
    /// 设备未激活提示界面
    /// </summary>
    public partial class DeviceActiveTipWindow : Window
    {
        #region Field
        /// <summary>
        /// 教师编号
        /// </summary>
        private string teacherId = string.Empty;

        #endregion

        #region Ctor
        public DeviceActiveTipWindow()
        {
            InitializeComponent();

        } 
        /// <summary>
        /// The teacher id comes from the login reply; the parameterless constructor leaves it
        /// empty.
        /// </summary>
        public DeviceActiveTipWindow(string iTeacherId):this()
        {
            teacherId = iTeacherId;
        }

        #endregion

        #region Event
        /// <summary>
        /// 常用原因单击事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">路由事件参数</param>
        private void IxroVoImageButton_Click(object sender, RoutedEventArgs e)
        {
            IxroVoImageButton easyButton = (IxroVoImageButton)sender;
            // A quick-reason button replaces the whole reason text with its own caption.
            txtReason.Text = easyButton.Content.ToString();
        }
        /// <summary>
        /// 提交按钮单击事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">路由事件参数</param>
        private void btnCommit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AddDeviceApplyModel currentModel = new AddDeviceApplyModel()
                {
                    TeacherId = teacherId,
                    DeviceId = ComputerHelper.GetHardwareCode(),
                    Reason =txtReason.Text.Trim()
                };
                object returnValue = APIHelper.Post(ConfigBase.SoftConfigInfo.ApiUrl, APIMethod.AddDeviceApply, currentModel.ToJson());

                if (returnValue != null)
                {
                    // The reply must read as a boolean: true shows CommitSuccess and false shows
                    // Commited, and in both cases the window closes. Any other text makes
                    // bool.Parse throw, which the catch reports as CommitFail.
                    bool isSuccess = bool.Parse(returnValue.ToString());
                    if (isSuccess)
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["CommitSuccess"].ToString());

                    }
                    else
                    {
                        IxroVoMessageBox.Show(Application.Current.Resources["Commited"].ToString());
                    }
                    Close();
                    
                }
                else
                {
                    // A null reply keeps the window open so the request can be sent again.
                    IxroVoMessageBox.Show(Application.Current.Resources["CommitFail"].ToString());

                }

            }
            catch (Exception ex)
            {
                LogHelper.Error(this.GetType(), ex);
                // Any exception from building or posting the request is logged with this window's
                // type before the failure message is shown.
                IxroVoMessageBox.Show(Application.Current.Resources["CommitFail"].ToString());

            }

        }
        /// <summary>
        /// 返回按钮单击事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">路由事件参数</param>
        private void btnComeback_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

    }
}
