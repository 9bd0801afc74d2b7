/*
 * Lays out an opus set or one student's works as a book: fills a book viewer with a cover, a blank
 * and a title page in workbook mode only, one control per page model, and a back cover. It then
 * turns to the sheet holding the view model's current page. Each page model's PageIndex is its
 * item position, which ShowPage maps back to a sheet.
 */
using IxroVo.CoreLibrary.Models;
using IxroVo.CoreLibrary.PublicLib;
using IxroVo.CustomControlLibrary;
using IxroVo.OpusSetPlugin.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace IxroVo.OpusSetPlugin.Views {
    /// <summary>
    /// PlayOpusSetWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PlayOpusSetWindow : Window {
        UCPlayOpusSetWindowViewModel vm = new ViewModels.UCPlayOpusSetWindowViewModel();
        public PlayOpusSetWindow() {
            InitializeComponent();
            this.DataContext = vm;
        }

        /// <summary>
        /// In ByOpusSet mode the id is stored as the book id; in any other mode it is stored as the
        /// student id.
        /// </summary>
        public PlayOpusSetWindow(string id, BrowserMode mode) : this() {
            vm.Mode = mode;
            if(mode == BrowserMode.ByOpusSet) {
                vm.WorkbookInfo.BookId = id;
            } else {
                vm.StudentWorkbookInfo.StudentId = id;
            }
        }

        public void ShowPages(List<OSPageModel> list) {
            try {
                // Counts the items already added to the viewer, so each page's PageIndex equals
                // its item position.
                int i = 0;

                // 添加封面
                string title = vm.Mode == BrowserMode.ByOpusSet ? vm.WorkbookInfo.BookName : vm.StudentWorkbookInfo.StudentName;
                string cover = vm.Mode == BrowserMode.ByOpusSet ? vm.WorkbookInfo.CoverImg : vm.StudentWorkbookInfo.HeadPhoto;
                UCCover uc = new UCCover(title, cover);
                this.bookViewer.Items.Add(uc);
                i++;

                // Only workbook mode inserts the blank and title pages, so its first content page
                // gets PageIndex 3 instead of 1.
                if(vm.Mode == BrowserMode.ByOpusSet) {
                    UCEmptyPage emptyPage = new UCEmptyPage();
                    this.bookViewer.Items.Add(emptyPage);
                    i++;

                    UCTitlePage titlePage = new UCTitlePage();
                    titlePage.DataContext = vm.WorkbookInfo;
                    this.bookViewer.Items.Add(titlePage);
                    i++;
                }

                vm.PageList.Clear();
                foreach(OSPageModel row in list) {
                    row.PageIndex = i;
                    UCPage newpage = new UCPage(row);
                    newpage.DataContext = row;
                    this.bookViewer.Items.Add(newpage);
                    vm.PageList.Add(row);
                    i++;
                }

                // Pads with a blank page when the number of content pages is odd.
                if(vm.PageList.Count % 2 == 1) {
                    UCEmptyPage lastPage = new UCEmptyPage();
                    this.bookViewer.Items.Add(lastPage);
                    i++;
                }

                // 添加封底
                UCBackCover uc2 = new UCBackCover();
                this.bookViewer.Items.Add(uc2);

                // Sheet 0 is the cover and item positions 1 and 2 share sheet 1, so PageIndex 3 or
                // 4 gives (2 or 3)/2+1 = sheet 2.
                this.bookViewer.CurrentSheetIndex = vm.CurrentPage == null ? 0 : (vm.CurrentPage.PageIndex - 1) / 2 + 1;
            } catch(Exception ex) {
                LogHelper.Error(ex);
            }

            // Runs after the catch, so the shade is hidden even when building the pages failed.
            this.shadeBorder.Visibility = Visibility.Hidden;
        }

        public void ShowPage(OSPageModel currentPage) {
            this.bookViewer.CurrentSheetIndex = currentPage == null ? 0 : (currentPage.PageIndex - 1) / 2 + 1;
        }
    }
}
