/*
 * Lets the user pick EDID targets in three paged grids of 100 buttons each: one of internal
 * inputs, one of external outputs and one of external inputs. Selection state lives in per-channel
 * int arrays sized to the main window's mIO_Count, while the buttons only show a 100-channel
 * window of them. The buttons are looked up in the constructor, and SetUibyMaxPageChange must run
 * with a nonzero count before any input handler runs, because only it allocates the selection
 * arrays. Each page change repaints labels, visibility and highlights from the arrays, and the
 * Enter handlers pass the chosen output number to the main window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CyroNex
{
    /// <summary>
    /// EdidWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EdidWindow : UserControl
    {
        /// <summary>
        /// Runs InitControls right after InitializeComponent, because FindName can only resolve the
        /// XAML-named buttons once the markup has been loaded.
        /// </summary>
        public EdidWindow()
        {
            InitializeComponent();

            InitControls();
        }

        /// <summary>
        /// Set in UserControl_Loaded, so it is null during construction. Every handler that reads
        /// mIO_Count or sends a request depends on the control already being loaded inside a
        /// MainWindow.
        /// </summary>
        public MainWindow mMainWindow;

        /// <summary>
        /// Names shown in InternalEdidListView. It must be assigned before
        /// SetInternalEdidListViewUi runs, which numbers the entries from 1 in array order.
        /// </summary>
        public string[] mInternalEdidList = null;

        /// <summary>
        /// Number of 100-button pages for the internal inputs, rounded up. For example, 250
        /// channels give 2 full pages plus 1 partial, so 3.
        /// </summary>
        public int mInternalMaxPage = 0;
        /// <summary>
        /// Channels on the last internal page; 0 means the last page is full and no buttons are
        /// hidden.
        /// </summary>
        public int mInternalMaxPageMod = 0;
        public int mCurInternalInputPage = 1;
        /// <summary>
        /// Starts at 1 and is set to 0 by SetUibyMaxPageChange. SetInternalInputUiByPageChange then
        /// recomputes it as the zero-based channel offset of the page, (page - 1) * 100.
        /// </summary>
        public int mCurInternalInputStartup = 1;

        /// <summary>
        /// One entry per channel, holding 1 when selected and 0 otherwise, indexed by channel
        /// number minus 1. It stays null until SetUibyMaxPageChange sees a nonzero channel count.
        /// </summary>
        public int[] mSelectedInternalInput = null;
        public Button[] mInternalInputButton = new Button[100];
        /// <summary>
        /// One-based list position of the chosen internal output. The guards test 1 &gt; value, so
        /// both -1 and 0 mean nothing is selected.
        /// </summary>
        public int mSelectedInternalOutputNum = -1;
        /// <summary>
        /// Kept equal to the number of 1 entries in mSelectedInternalInput by the toggle, set-all
        /// and reset paths. Enter refuses to send while it is 0.
        /// </summary>
        public int mSelectedInternalInputCount = 0;

        public int mExternalOutputMaxPage = 0;
        public int mExternalOutputMaxPageMod = 0;
        public int mCurExternalOutputPage = 1;
        public int mCurExternalOutputStartup = 1;
        public Button[] mExternalOutputButton = new Button[100];
        /// <summary>
        /// One-based external output number. Clicking the selected button again sets it to 0, which
        /// the guards treat the same as the initial -1.
        /// </summary>
        public int mSelectedExternalOutputNum = -1;

        public int mExternalInputMaxPage = 0;
        public int mExternalInputMaxPageMod = 0;
        public int mCurExternalInputPage = 1;
        public int mCurExternalInputStartup = 1;

        public int[] mSelectedExternalInput = null;
        public Button[] mExternalInputButton = new Button[100];
        public int mSelectedExternalInputCount = 0;

        /// <summary>
        /// Row model bound to InternalEdidListView. Num is the one-based position shown beside the
        /// name, matching SelectedIndex + 1.
        /// </summary>
        public class EdidListItem
        {
            public int Num { get; set; }
            public string Name { get; set; }
        }

        public EdidListItem[] mInternalEdidListItems = null;

        /// <summary>
        /// Replaced with a fresh instance on each Enter, so code that reaches the status dialog
        /// through this field always gets the latest one.
        /// </summary>
        public EdidStatusWindow mEdidStatusWindow = new EdidStatusWindow();

        public SolidColorBrush mBrNonSelected;
        public SolidColorBrush mBrSelected;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // GetWindow walks up to the hosting window. The as-cast leaves this null if the host
            // is not a MainWindow.
            mMainWindow = Window.GetWindow(this) as MainWindow;
        }

        private void InternalEdidListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the list is emptied, for example by
            // ResetInternalEdidListViewUi. That case is ignored so the current output and its
            // input picks survive.
            int selIndex = InternalEdidListView.SelectedIndex;
            if (-1 != selIndex)
            {
                // Reselecting the same row keeps the input picks. Choosing a different output
                // clears every input selection and repaints the current page, so picks never carry
                // over between outputs.
                if (mSelectedInternalOutputNum != (selIndex + 1))
                {
                    mSelectedInternalOutputNum = selIndex + 1;
                    ResetInternalInputSelected();
                    ResetSelectedInternalInputUi();
                    SetInternalInputUiByPageChange();
                }
            }
        }

        private void Internal_SetAllButton_Click(object sender, RoutedEventArgs e)
        {
            if (1 > mSelectedInternalOutputNum)
            {
                ShowInternalOutputSelectMessageBox();
                return;
            }

            // Marks every channel, not only the visible page, then sets the count directly to the
            // channel total. This matches what the toggle loop would reach after selecting all
            // channels.
            int nIO_Count = mMainWindow.mIO_Count;
            for (int count = 0; count < nIO_Count; count++)
            {
                mSelectedInternalInput[count] = 1;
            }

            mSelectedInternalInputCount = nIO_Count;

            // Repaints the current page so the newly marked buttons take the selected brush.
            SetInternalInputUiByPageChange();
        }

        private void Internal_ClearChButton_Click(object sender, RoutedEventArgs e)
        {
            if (1 > mSelectedInternalOutputNum)
            {
                ShowInternalOutputSelectMessageBox();
                return;
            }

            // Clears the data first, then the button backgrounds, then repaints. The repaint reads
            // the now-zeroed array, so no button is highlighted afterwards.
            ResetInternalInputSelected();
            ResetSelectedInternalInputUi();
            SetInternalInputUiByPageChange();
        }

        private void Internal_EnterButton_Click(object sender, RoutedEventArgs e)
        {
            // Both an output and at least one input must be chosen; an input count of 0 is
            // rejected here.
            if ((1 > mSelectedInternalOutputNum) ||
                (1 > mSelectedInternalInputCount))
            {
                MessageBox.Show("Select Internal Output and Input", "Alert");
                return;
            }

            // Only the output number is passed on. The chosen inputs stay in the public
            // mSelectedInternalInput array.
            mMainWindow.SendEdidInternalSet(mSelectedInternalOutputNum);

            mEdidStatusWindow = new EdidStatusWindow();
            mEdidStatusWindow.mEdidStatusText.Text = "Data Loading...";
            // ShowDialog blocks this handler until the status window is closed, so the loading
            // text stays up while the request is pending.
            mEdidStatusWindow.ShowDialog();
        }

        private void Internal_InputButton_Click(object sender, RoutedEventArgs e)
        {
            Button temp_button = sender as Button;

            if (1 > mSelectedInternalOutputNum)
            {
                ShowInternalOutputSelectMessageBox();
                return;
            }

            // The label holds the global channel number written by SetInternalInputUiByPageChange,
            // not the button slot. On page 2, the first button reads "101" and toggles index 100.
            // Spaces are stripped before parsing, and the cast requires Content to stay a string.
            int selInputNum = int.Parse(((string)temp_button.Content).Replace(" ", ""));

            // Toggles the entry and colours only this button, adjusting the running count up or
            // down by one so it keeps matching the array.
            if (0 == mSelectedInternalInput[selInputNum - 1])
            {
                mSelectedInternalInput[selInputNum - 1] = 1;
                temp_button.Background = mBrSelected;
                mSelectedInternalInputCount++;
            }
            else
            {
                mSelectedInternalInput[selInputNum - 1] = 0;
                temp_button.Background = mBrNonSelected;
                mSelectedInternalInputCount--;
            }
        }

        private void Internal_InputPrev_Click(object sender, RoutedEventArgs e)
        {
            // Steps back one page, and wraps from page 1 to the last page. With 3 pages the order
            // is 1, 3, 2, 1.
            if (1 < mCurInternalInputPage)
            {
                mCurInternalInputPage--;
                SetInternalInputUiByPageChange();
            }
            else
            {
                mCurInternalInputPage = mInternalMaxPage;
                SetInternalInputUiByPageChange();
            }
        }

        private void Internal_InputNext_Click(object sender, RoutedEventArgs e)
        {
            // Steps forward one page, and wraps from the last page back to 1.
            if (mInternalMaxPage > mCurInternalInputPage)
            {
                mCurInternalInputPage++;
                SetInternalInputUiByPageChange();
            }
            else
            {
                mCurInternalInputPage = 1;
                SetInternalInputUiByPageChange();
            }
        }

        private void External_SetAllButton_Click(object sender, RoutedEventArgs e)
        {
            if (1 > mSelectedExternalOutputNum)
            {
                ShowInternalOutputSelectMessageBox();
                return;
            }

            // Same set-all rule as the internal grid, applied to mSelectedExternalInput and its
            // count.
            int nIO_Count = mMainWindow.mIO_Count;
            for (int count = 0; count < nIO_Count; count++)
            {
                mSelectedExternalInput[count] = 1;
            }

            mSelectedExternalInputCount = nIO_Count;

            SetExternalInputUiByPageChange();
        }

        private void External_ClearChButton_Click(object sender, RoutedEventArgs e)
        {
            if (1 > mSelectedExternalOutputNum)
            {
                ShowInternalOutputSelectMessageBox();
                return;
            }

            ResetExternalInputSelected();
            ResetSelectedExternalInputUi();
            SetExternalInputUiByPageChange();
        }

        private void External_EnterButton_Click(object sender, RoutedEventArgs e)
        {
            if ((1 > mSelectedExternalOutputNum) ||
                (1 > mSelectedExternalInputCount))
            {
                MessageBox.Show("Select Internal Output and Input", "Alert");
                return;
            }

            // Sends the external output number; the selected inputs are left in
            // mSelectedExternalInput.
            mMainWindow.SendEdidExternalSet(mSelectedExternalOutputNum);

            mEdidStatusWindow = new EdidStatusWindow();
            mEdidStatusWindow.mEdidStatusText.Text = "Data Loading...";
            mEdidStatusWindow.ShowDialog();
        }

        private void External_InputButton_Click(object sender, RoutedEventArgs e)
        {
            Button temp_button = sender as Button;

            if (1 > mSelectedExternalOutputNum)
            {
                ShowInternalOutputSelectMessageBox();
                return;
            }

            // Parses the global channel number from the label, exactly as the internal input
            // toggle does.
            int selInputNum = int.Parse(((string)temp_button.Content).Replace(" ", ""));

            if (0 == mSelectedExternalInput[selInputNum - 1])
            {
                mSelectedExternalInput[selInputNum - 1] = 1;
                temp_button.Background = mBrSelected;
                mSelectedExternalInputCount++;
            }
            else
            {
                mSelectedExternalInput[selInputNum - 1] = 0;
                temp_button.Background = mBrNonSelected;
                mSelectedExternalInputCount--;
            }
        }

        private void External_InputPrev_Click(object sender, RoutedEventArgs e)
        {
            // Wraps from page 1 to mExternalInputMaxPage and otherwise steps back one page.
            if (1 < mCurExternalInputPage)
            {
                mCurExternalInputPage--;
                SetExternalInputUiByPageChange();
            }
            else
            {
                mCurExternalInputPage = mExternalInputMaxPage;
                SetExternalInputUiByPageChange();
            }
        }

        private void External_InputNext_Click(object sender, RoutedEventArgs e)
        {
            if (mExternalInputMaxPage > mCurExternalInputPage)
            {
                mCurExternalInputPage++;
                SetExternalInputUiByPageChange();
            }
            else
            {
                mCurExternalInputPage = 1;
                SetExternalInputUiByPageChange();
            }
        }

        private void External_OutputButton_Click(object sender, RoutedEventArgs e)
        {
            Button temp_button = sender as Button;

            // Output labels carry global output numbers, so selOutputNum is comparable across
            // pages with mSelectedExternalOutputNum.
            int selOutputNum = int.Parse(((string)temp_button.Content).Replace(" ", ""));

            if (selOutputNum == mSelectedExternalOutputNum)
            {
                // Clicking the highlighted output deselects it. The reset also clears the info
                // text shown for it.
                ResetSelectedExternalOutputUi();
                mSelectedExternalOutputNum = 0;
            }
            else
            {
                // Clears the previous highlight and info text before marking the new button. The
                // main window is then asked for this output's EDID info, which
                // SetSelectedExternalOutputInfoUiByReq can later display.
                ResetSelectedExternalOutputUi();
                mSelectedExternalOutputNum = selOutputNum;
                temp_button.Background = mBrSelected;
                mMainWindow.SendOutputEdidInfoReq(selOutputNum);
            }

            // Every output click, whether it selects or deselects, drops all external input picks
            // and repaints the input page.
            ResetExternalInputSelected();
            ResetSelectedExternalInputUi();
            SetExternalInputUiByPageChange();
        }

        private void External_OutputPrev_Click(object sender, RoutedEventArgs e)
        {
            if (1 < mCurExternalOutputPage)
            {
                mCurExternalOutputPage--;
                SetExternalOutputUiByPageChange();
            }
            else
            {
                // Wraps from page 1 to the value held in mExternalInputMaxPage.
                mCurExternalOutputPage = mExternalInputMaxPage;
                SetExternalOutputUiByPageChange();
            }
        }

        private void External_OutputNext_Click(object sender, RoutedEventArgs e)
        {
            if (mExternalOutputMaxPage > mCurExternalOutputPage)
            {
                mCurExternalOutputPage++;
                SetExternalOutputUiByPageChange();
            }
            else
            {
                mCurExternalOutputPage = 1;
                SetExternalOutputUiByPageChange();
            }
        }

        /// <summary>
        /// Resets paging state and builds the brushes. It binds 100 buttons per grid by the XAML
        /// names with suffixes 1 to 100, so every one of those 300 names must exist or FindName
        /// returns null and the next line throws.
        /// </summary>
        public void InitControls()
        {
            mInternalMaxPage = 0;
            mInternalMaxPageMod = 0;
            mCurInternalInputPage = 1;
            mCurInternalInputStartup = 1;
            mSelectedInternalOutputNum = -1;

            mExternalOutputMaxPage = 0;
            mExternalOutputMaxPageMod = 0;
            mCurExternalOutputPage = 1;
            mCurExternalOutputStartup = 1;
            mSelectedExternalOutputNum = -1;

            mExternalInputMaxPage = 0;
            mExternalInputMaxPageMod = 0;
            mCurExternalInputPage = 1;
            mCurExternalInputStartup = 1;

            // These two brushes are the only backgrounds the grids use. Every highlight test swaps
            // between them.
            mBrSelected = new SolidColorBrush(Color.FromArgb(255, 0, 122, 204));
            mBrNonSelected = new SolidColorBrush(Color.FromArgb(255, 81, 92, 107));

            string strTemp = "";

            for (int count = 0; count < 100; count++)
            {
                strTemp = "Internal_InputButton";
                strTemp += (count + 1).ToString();
                mInternalInputButton[count] = (Button)this.FindName(strTemp);
                mInternalInputButton[count].Background = mBrNonSelected;
                mInternalInputButton[count].Content = (count + 1).ToString();
                // Removing the handler before adding it keeps one subscription per button even if
                // InitControls runs more than once.
                mInternalInputButton[count].Click -= Internal_InputButton_Click;
                mInternalInputButton[count].Click += Internal_InputButton_Click;

                strTemp = "External_OutputButton";
                strTemp += (count + 1).ToString();
                mExternalOutputButton[count] = (Button)this.FindName(strTemp);
                mExternalOutputButton[count].Background = mBrNonSelected;
                mExternalOutputButton[count].Content = (count + 1).ToString();
                mExternalOutputButton[count].Click -= External_OutputButton_Click;
                mExternalOutputButton[count].Click += External_OutputButton_Click;

                strTemp = "External_InputButton";
                strTemp += (count + 1).ToString();
                mExternalInputButton[count] = (Button)this.FindName(strTemp);
                mExternalInputButton[count].Background = mBrNonSelected;
                mExternalInputButton[count].Content = (count + 1).ToString();
                mExternalInputButton[count].Click -= External_InputButton_Click;
                mExternalInputButton[count].Click += External_InputButton_Click;
            }
        }

        public void ShowInternalOutputSelectMessageBox()
        {
            MessageBox.Show("Select an Internal Output First", "Alert");
        }

        /// <summary>
        /// Derives page counts from mIO_Count and allocates fresh, zeroed selection arrays. It then
        /// shows page 1 of each grid. When the count is 0 the page counts become 0, the arrays are
        /// left untouched and no grid is repainted.
        /// </summary>
        public void SetUibyMaxPageChange()
        {
            int nIO_Count = mMainWindow.mIO_Count;

            if (0 == nIO_Count)
            {
                mInternalMaxPage = 0;
                mInternalMaxPageMod = 0;
                mExternalOutputMaxPage = 0;
                mExternalOutputMaxPageMod = 0;
                mExternalInputMaxPage = 0;
                mExternalInputMaxPageMod = 0;
            }
            else
            {
                mSelectedInternalInput = new int[nIO_Count];
                ResetInternalInputSelected();
                mSelectedExternalInput = new int[nIO_Count];
                ResetExternalInputSelected();

                // Integer division plus a remainder check rounds up. For example, 250 gives 250 /
                // 100 = 2 with remainder 50, so the page count becomes 3 and page 3 shows 50
                // buttons.
                mInternalMaxPage = nIO_Count / 100;
                mInternalMaxPageMod = nIO_Count % 100;

                mExternalOutputMaxPage = nIO_Count / 100;
                mExternalOutputMaxPageMod = nIO_Count % 100;

                mExternalInputMaxPage = nIO_Count / 100;
                mExternalInputMaxPageMod = nIO_Count % 100;

                if (0 != mInternalMaxPageMod)
                {
                    mInternalMaxPage++;
                }

                if (0 != mExternalOutputMaxPageMod)
                {
                    mExternalOutputMaxPage++;
                }

                if (0 != mExternalInputMaxPageMod)
                {
                    mExternalInputMaxPage++;
                }
            }

            if (0 != mInternalMaxPage)
            {
                mCurInternalInputPage = 1;
                // Resetting startup to 0 matches page 1; the page-change call then recomputes it
                // anyway.
                mCurInternalInputStartup = 0;
                SetInternalInputUiByPageChange();
            }

            if (0 != mExternalOutputMaxPage)
            {
                mCurExternalOutputPage = 1;
                mCurExternalOutputStartup = 0;
                SetExternalOutputUiByPageChange();
            }

            if (0 != mExternalInputMaxPage)
            {
                mCurExternalInputPage = 1;
                mCurExternalInputStartup = 0;
                SetExternalInputUiByPageChange();
            }
        }

        /// <summary>
        /// Clears only the backgrounds of all 100 buttons; the selection array is left as is.
        /// </summary>
        public void ResetSelectedExternalInputUi()
        {
            for (int count = 0; count < 100; count++)
            {
                mExternalInputButton[count].Background = mBrNonSelected;
            }
        }

        /// <summary>
        /// Zeroes the first mIO_Count entries and the running count. The array must already be
        /// allocated at least that large.
        /// </summary>
        public void ResetExternalInputSelected()
        {
            int nIO_Count = mMainWindow.mIO_Count;

            for (int count = 0; count < nIO_Count; count++)
            {
                mSelectedExternalInput[count] = 0;
            }

            mSelectedExternalInputCount = 0;
        }

        /// <summary>
        /// Redraws the visible input page from mSelectedExternalInput. It clears all highlights,
        /// labels each button with its global channel number and re-highlights selected channels.
        /// </summary>
        public void SetExternalInputUiByPageChange()
        {
            ResetSelectedExternalInputUi();

            // Zero-based offset of the page's first channel. Page 3 gives 200, so button slot 0
            // shows channel 201 and reads array index 200.
            mCurExternalInputStartup = (mCurExternalInputPage - 1) * 100;

            int nRemovedButtonCount = 100 - mExternalInputMaxPageMod;
            int nValidButtonCount = mExternalInputMaxPageMod;
            bool flgMatched = false;

            // Only a partial last page hides buttons. With 250 channels on page 3, slots 50 to 99
            // are hidden and slots 0 to 49 are labelled 201 to 250.
            if ((mExternalInputMaxPage == mCurExternalInputPage) &&
                (0 != mExternalInputMaxPageMod))
            {
                for (int rb_count = 0; rb_count < nRemovedButtonCount; rb_count++)
                {
                    mExternalInputButton[nValidButtonCount + rb_count].Visibility = Visibility.Hidden;
                }

                for (int rb_count = 0; rb_count < mExternalInputMaxPageMod; rb_count++)
                {
                    mExternalInputButton[rb_count].Content = (rb_count + 1 + mCurExternalInputStartup).ToString();

                    if (1 == mSelectedExternalInput[mCurExternalInputStartup + rb_count])
                    {
                        mExternalInputButton[rb_count].Background = mBrSelected;
                    }
                }

                flgMatched = true;
            }

            // A full page first makes visible the slots a partial page may have hidden. When the
            // remainder is 0 that covers all 100 slots.
            if (false == flgMatched)
            {
                for (int rb_count = 0; rb_count < nRemovedButtonCount; rb_count++)
                {
                    mExternalInputButton[nValidButtonCount + rb_count].Visibility = Visibility.Visible;
                }

                // Labels and checks all 100 slots. This assumes the page holds 100 channels, which
                // is true for every page except a partial last one.
                for (int rb_count = 0; rb_count < 100; rb_count++)
                {
                    mExternalInputButton[rb_count].Content = (rb_count + 1 + mCurExternalInputStartup).ToString();

                    if (1 == mSelectedExternalInput[mCurExternalInputStartup + rb_count])
                    {
                        mExternalInputButton[rb_count].Background = mBrSelected;
                    }
                }
            }
        }

        /// <summary>
        /// Also empties the info text, so any full repaint of the output page discards the info
        /// shown for the previous output.
        /// </summary>
        public void ResetSelectedExternalOutputUi()
        {
            ExteralOutputInfoText.Text = "";

            for (int count = 0; count < 100; count++)
            {
                mExternalOutputButton[count].Background = mBrNonSelected;
            }
        }

        /// <summary>
        /// Called with the info text for the selected output; it replaces whatever is shown.
        /// </summary>
        public void SetSelectedExternalOutputInfoUiByReq(string strInfoData)
        {
            ExteralOutputInfoText.Text = strInfoData;
        }

        /// <summary>
        /// Same paging scheme as the input grids. Since at most one output is selected, a button is
        /// highlighted only when its global number equals mSelectedExternalOutputNum.
        /// </summary>
        public void SetExternalOutputUiByPageChange()
        {
            ResetSelectedExternalOutputUi();

            mCurExternalOutputStartup = (mCurExternalOutputPage - 1) * 100;

            int nRemovedButtonCount = 100 - mExternalOutputMaxPageMod;
            int nValidButtonCount = mExternalOutputMaxPageMod;
            bool flgMatched = false;

            if ((mExternalOutputMaxPage == mCurExternalOutputPage) &&
                (0 != mExternalOutputMaxPageMod))
            {
                for (int rb_count = 0; rb_count < nRemovedButtonCount; rb_count++)
                {
                    mExternalOutputButton[nValidButtonCount + rb_count].Visibility = Visibility.Hidden;
                }

                for (int rb_count = 0; rb_count < mExternalOutputMaxPageMod; rb_count++)
                {
                    mExternalOutputButton[rb_count].Content = (rb_count + 1 + mCurExternalOutputStartup).ToString();

                    // Compares one-based numbers: slot rb_count on a page with offset startup
                    // shows output startup + rb_count + 1.
                    if (mSelectedExternalOutputNum == (mCurExternalOutputStartup + rb_count + 1))
                    {
                        mExternalOutputButton[rb_count].Background = mBrSelected;
                    }
                }

                flgMatched = true;
            }

            if (false == flgMatched)
            {
                for (int rb_count = 0; rb_count < nRemovedButtonCount; rb_count++)
                {
                    mExternalOutputButton[nValidButtonCount + rb_count].Visibility = Visibility.Visible;
                }

                for (int rb_count = 0; rb_count < 100; rb_count++)
                {
                    mExternalOutputButton[rb_count].Content = (rb_count + 1 + mCurExternalOutputStartup).ToString();

                    if (mSelectedExternalOutputNum == (mCurExternalOutputStartup + rb_count + 1))
                    {
                        mExternalOutputButton[rb_count].Background = mBrSelected;
                    }
                }
            }
        }

        /// <summary>
        /// Clears only the internal input backgrounds; the selection array is not touched.
        /// </summary>
        public void ResetSelectedInternalInputUi()
        {
            for (int count = 0; count < 100; count++)
            {
                mInternalInputButton[count].Background = mBrNonSelected;
            }
        }

        /// <summary>
        /// Zeroes the first mIO_Count entries of mSelectedInternalInput and the running count. The
        /// array must already be allocated at least that large.
        /// </summary>
        public void ResetInternalInputSelected()
        {
            int nIO_Count = mMainWindow.mIO_Count;

            for (int count = 0; count < nIO_Count; count++)
            {
                mSelectedInternalInput[count] = 0;
            }

            mSelectedInternalInputCount = 0;
        }

        /// <summary>
        /// Redraws the visible internal input page from mSelectedInternalInput, following the same
        /// label, hide and highlight rules as the external input grid.
        /// </summary>
        public void SetInternalInputUiByPageChange()
        {
            ResetSelectedInternalInputUi();

            mCurInternalInputStartup = (mCurInternalInputPage - 1) * 100;

            int nRemovedButtonCount = 100 - mInternalMaxPageMod;
            int nValidButtonCount = mInternalMaxPageMod;
            bool flgMatched = false;

            // On a partial last page, slots from the remainder up to 99 are hidden. Only slots
            // below the remainder are labelled and read from the array.
            if ((mInternalMaxPage == mCurInternalInputPage) &&
                (0 != mInternalMaxPageMod))
            {
                for (int rb_count = 0; rb_count < nRemovedButtonCount; rb_count++)
                {
                    mInternalInputButton[nValidButtonCount + rb_count].Visibility = Visibility.Hidden;
                }

                for (int rb_count = 0; rb_count < mInternalMaxPageMod; rb_count++)
                {
                    mInternalInputButton[rb_count].Content = (rb_count + 1 + mCurInternalInputStartup).ToString();

                    if (1 == mSelectedInternalInput[mCurInternalInputStartup + rb_count])
                    {
                        mInternalInputButton[rb_count].Background = mBrSelected;
                    }
                }

                flgMatched = true;
            }

            // On any full page, every slot is made visible again and labelled, undoing what a
            // partial last page hid.
            if (false == flgMatched)
            {
                for (int rb_count = 0; rb_count < nRemovedButtonCount; rb_count++)
                {
                    mInternalInputButton[nValidButtonCount + rb_count].Visibility = Visibility.Visible;
                }

                for (int rb_count = 0; rb_count < 100; rb_count++)
                {
                    mInternalInputButton[rb_count].Content = (rb_count + 1 + mCurInternalInputStartup).ToString();

                    if (1 == mSelectedInternalInput[mCurInternalInputStartup + rb_count])
                    {
                        mInternalInputButton[rb_count].Background = mBrSelected;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the list rows from mInternalEdidList, numbering them from 1 so a row's Num
        /// equals the output number the selection handler derives.
        /// </summary>
        public void SetInternalEdidListViewUi()
        {
            if (0 < InternalEdidListView.Items.Count)
            {
                // ItemsSource is detached before Items.Clear, since WPF refuses to modify Items
                // directly while a source is bound.
                InternalEdidListView.ItemsSource = null;
                InternalEdidListView.Items.Clear();
            }

            // Count() is the LINQ extension on the array. An empty list yields no rows.
            int nInternalEDIDCount = mInternalEdidList.Count();

            mInternalEdidListItems = new EdidListItem[nInternalEDIDCount];

            for (int temp_count = 0; temp_count < nInternalEDIDCount; temp_count++)
            {
                EdidListItem edidItemTemp = new EdidListItem();
                edidItemTemp.Num = temp_count + 1;
                edidItemTemp.Name = mInternalEdidList[temp_count];

                mInternalEdidListItems[temp_count] = edidItemTemp;
            }

            InternalEdidListView.ItemsSource = mInternalEdidListItems;
        }

        /// <summary>
        /// Empties the list the same way. This drives SelectedIndex to -1, which the selection
        /// handler ignores, so the stored output number is kept.
        /// </summary>
        public void ResetInternalEdidListViewUi()
        {
            if (0 < InternalEdidListView.Items.Count)
            {
                InternalEdidListView.ItemsSource = null;
                InternalEdidListView.Items.Clear();
            }
        }
    }
}
