/*
 * Lists the pages of the main window's I/O entries, each shown with its range of entry numbers,
 * and returns the chosen page number in mSelectedPage with DialogResult true. The constructor sets
 * defaults and binds mPageListitems as the list's ItemsSource. Before showing the window, the
 * caller sets mMainWindow, mMaxPage and mInputFlag, then calls InitListView to fill the list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace CyroNex
{
    /// <summary>
    /// PageSelectWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PageSelectWindow : Window
    {
        public class PageListItem
        {
            public int Page { get; set; }
            public string Range { get; set; }
        }

        public MainWindow mMainWindow;

        public List<PageListItem> mPageListitems;

        public bool mInputFlag;
        public int mMaxPage;
        public int mMaxPageMod;
        public int mCountPerPage;

        public int mSelectedPage;
        public PageSelectWindow()
        {
            InitializeComponent();
            InitControls();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void PageListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = PageListView.SelectedIndex;

            if (-1 != index)
            {
                // Page numbers start at 1, so an mSelectedPage of 0 means nothing has been chosen
                // yet.
                mSelectedPage = mPageListitems[index].Page;
            }
        }

        private void PageSelectButton_Click(object sender, RoutedEventArgs e)
        {
            // The dialog closes only after a page has been selected.
            if (0 == mSelectedPage)
            {
                MessageBox.Show("Select the page you want to move.", "Alert");
                return;
            }

            this.DialogResult = true;

            Close();
        }

        public void InitControls()
        {
            mInputFlag = true;

            mMaxPage = 0;
            mMaxPageMod = 0;
            mCountPerPage = 10;
            mSelectedPage = 0;

            mPageListitems = new List<PageListItem>();

            PageListView.ItemsSource = mPageListitems;
        }

        public void InitListView()
        {
            if (true == mInputFlag)
            {
                this.Title = "Input Page Select";
            }
            else
            {
                this.Title = "Output Page Select";
            }

            PageListItem scrollPageListItem = new PageListItem();
            for (int page = 1; page <= mMaxPage; page++)
            {
                PageListItem item = new PageListItem();
                item.Page = page;

                string range = "";
                // With ten entries per page, page 3 covers 21 ~ 30.
                int rangeUpperBound = page * mCountPerPage;
                int rangeLowerBound = rangeUpperBound - (mCountPerPage - 1);
                // The last page ends at mIO_Count and starts mCountPerPage minus one entries
                // earlier. With 95 entries the last page shows 86 ~ 95, so it can overlap the page
                // before it.
                if (page == mMaxPage)
                {
                    rangeUpperBound = mMainWindow.mIO_Count;
                    rangeLowerBound = rangeUpperBound - (mCountPerPage - 1);
                }
                range += String.Format("{0:D}", rangeLowerBound);
                range += " ~ ";
                range += String.Format("{0:D}", rangeUpperBound);
                item.Range = range;

                mPageListitems.Add(item);
                // After the loop this holds the last page, so the list scrolls to the end. If
                // mMaxPage is 0 it holds a fresh item that is not in the list.
                scrollPageListItem = item;
            }

            this.PageListView.ScrollIntoView(scrollPageListItem);
        }
    }
}
