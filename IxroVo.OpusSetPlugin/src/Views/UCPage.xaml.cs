/*
 * A WPF user control that shows one page model. It reveals a text-comment panel or, failing that,
 * a voice panel. A toggle button drives voice playback, and the media events reset it so it
 * mirrors the player. Clicking any of three images opens a shared picture window holding either an
 * image or a playing video.
 */
using IxroVo.CoreLibrary.Models;
using IxroVo.SharePluginLibrary.Views;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace IxroVo.OpusSetPlugin.Views
{
	/// <summary>
	/// UCPage.xaml 的交互逻辑
	/// </summary>
	public partial class UCPage : UserControl
	{
		/// <summary>
		/// Only the parameterized constructor sets this, and CreateWindow reads it, so image clicks
		/// need a control built with a page model.
		/// </summary>
		private OSPageModel osPageModel;

		public UCPage()
		{
			InitializeComponent();
			btnPlayVoice.Checked += new RoutedEventHandler(btnPlayVoice_Checked);
			btnPlayVoice.Unchecked += new RoutedEventHandler(btnPlayVoice_Unchecked);
		}

		private void btnPlayVoice_Unchecked(object sender, RoutedEventArgs e)
		{
			mediaVoice.Stop();
		}

		private void btnPlayVoice_Checked(object sender, RoutedEventArgs e)
		{
			mediaVoice.Play();
		}

		public UCPage(OSPageModel pageModel) : this()
		{
			this.osPageModel = pageModel;
			// Nothing shows without a comment id. Text wins: if both content and a voice path are
			// set, only gridComment becomes visible.
			if (!string.IsNullOrEmpty(pageModel.CommentId))
			{
				if (!string.IsNullOrEmpty(pageModel.CommentContent) || !string.IsNullOrEmpty(pageModel.CommentVoicePath))
				{
					if (!string.IsNullOrEmpty(pageModel.CommentContent))
					{
						gridComment.Visibility = Visibility.Visible;
					}
					else if (!string.IsNullOrEmpty(pageModel.CommentVoicePath))
					{
						gridVoice.Visibility = Visibility.Visible;
					}
				}
			}
		}

		private void imgOne_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.CreateWindow(1);
		}

		private void imgTwo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.CreateWindow(2);
		}

		private void imgThree_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.CreateWindow(3);
		}

		/// <summary>
		/// Kept across clicks so an open window is reused; the Closed handler nulls it so the next
		/// click builds a fresh one.
		/// </summary>
		ShowPictureWindow showPictureWindow = null;
		private void CreateWindow(int index)
		{
			// Only pages with IsComplete equal to 1 open the viewer; other values ignore the
			// click.
			if (osPageModel.IsComplete == 1)
			{
				if (showPictureWindow == null)
				{
					showPictureWindow = new ShowPictureWindow();
					showPictureWindow.Owner = Window.GetWindow(this);					
					showPictureWindow.Closed += (sender, e) =>
					{
						//激活父窗
						showPictureWindow.Owner.Activate();
						//清除引用
						showPictureWindow = null;
					};
				}
				showPictureWindow.Show();

				List<System.Windows.Controls.Control> contents = new List<System.Windows.Controls.Control>();
				// FileType 0 is shown as an image; any other value is treated as video.
				if (osPageModel.FileType == 0)
				{
					var uc = new CustomControlLibrary.IxroVoImage()
					{
						DecodePixelWidth = 1080,
						Width = showPictureWindow.GetPageWidth(),
						Height = showPictureWindow.GetPageHeight(),
						EJImageUrl = osPageModel.FilePath
					};

					contents.Add(uc);
				}
				else
				{
					var uc = new UCVideoPlayer(osPageModel.FilePath)
					{
						Width = showPictureWindow.GetPageWidth(),
						Height = showPictureWindow.GetPageHeight()
					};
					contents.Add(uc);
					uc.PlayVideo();
				}

				// The index (1, 2 or 3) tells the window which thumbnail was clicked.
				showPictureWindow.AddPage(contents, index);
			}
		}

		private void mediaVoice_MediaEnded(object sender, RoutedEventArgs e)
		{
			// Unchecking raises Unchecked, which calls Stop and rewinds the voice for the next
			// play.
			btnPlayVoice.IsChecked = false;
		}

		private void mediaVoice_MediaFailed(object sender, ExceptionRoutedEventArgs e)
		{
			btnPlayVoice.IsChecked = false;
		}
	}
}
