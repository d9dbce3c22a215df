/*
 * Drives a preset editor for a video/audio routing matrix, shown as a 10×10 grid of map buttons.
 * The grid pages through the inputs and outputs counted by MainWindow.mIO_Count. Picking a preset
 * in the list copies its stored routing from MainWindow into a working array, and may ask
 * MainWindow to request it again. Clicking grid buttons edits that working array. Rename, Delete,
 * Save and Call turn the selection into MainWindow send calls. MainWindow calls back into
 * SetUibyMaxPageChange, SetPresetChannelStatusUibyResponse, SetPresetListviewUiByResponse and
 * PresetCallResponse when data arrives. The video/audio radio (mCurAvSelected) decides which set
 * of arrays, pages and names every method reads and writes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Threading;

namespace CyroNex
{
    public partial class PresetWindow : UserControl
    {
        /// <summary>
        /// Shows a modal MessageBox and closes it after a timeout. A one-shot timer posts WM_CLOSE
        /// to the top-level window whose title equals the caption.
        /// </summary>
        private class AutoClosingMessageBox
        {
            [DllImport("user32.dll", SetLastError = true)]
            private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            private static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

            private const int WM_CLOSE = 0x10;
            private System.Threading.Timer _timeoutTimer;
            private string _caption;

            /// <summary>
            /// MessageBox.Show blocks until the box closes, by the user or by the timer. The timer
            /// is disposed after it returns, so a box the user dismissed early is not looked for
            /// later. The period of Timeout.Infinite makes the timer fire once, after timeout
            /// milliseconds.
            /// </summary>
            AutoClosingMessageBox(string text, string caption, int timeout)
            {
                _caption = caption;
                _timeoutTimer = new System.Threading.Timer(OnTimerElapsed,
                    null, timeout, System.Threading.Timeout.Infinite);
                MessageBox.Show(text, caption);
                _timeoutTimer.Dispose();
            }

            public static void Show(string text, string caption, int timeout)
            {
                new AutoClosingMessageBox(text, caption, timeout);
            }

            /// <summary>
            /// Runs on a thread-pool thread, not the UI thread. FindWindow matches by window title
            /// only, with a null class name, so it finds the box by its caption. If nothing
            /// matches, it only disposes the timer.
            /// </summary>
            void OnTimerElapsed(object state)
            {
                IntPtr mbWnd = FindWindow(null, _caption);
                if (mbWnd != IntPtr.Zero)
                    SendMessage(mbWnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                _timeoutTimer.Dispose();
            }
        }

        /// <summary>
        /// Row bound to PresetListView. Num is the 1-based preset slot, and Name is its stored
        /// name. An empty name is what the handlers treat as an unsaved slot.
        /// </summary>
        public class PresetNameItem
        {
            public int Num { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Null until UserControl_Loaded resolves the hosting window. Every handler that reaches
        /// into MainWindow needs it set first.
        /// </summary>
        public MainWindow mMainWindow;

        public Button[] mInputButton = new Button[10];
        public Button[] mOutputButton = new Button[10];
        /// <summary>
        /// Indexed [input column, output row], each 0..9 within the current page. InitControls
        /// binds element MapButton{j+1}_{i+1} to [j, i].
        /// </summary>
        public Button[,] mMapButton = new Button[10, 10];

        public TextBlock[] mInputNumber = new TextBlock[10];
        public TextBlock[] mInputName = new TextBlock[10];
        public TextBlock[] mOutputNumber = new TextBlock[10];
        public TextBlock[] mOutputName = new TextBlock[10];

        /// <summary>
        /// Reused as ItemsSource for PresetListView. Index i holds preset number i + 1, which is
        /// why selection index i maps to mSelectedNum i + 1.
        /// </summary>
        public PresetNameItem[] mPresetNameItems = new PresetNameItem[MainWindow.PresetCount];

        /// <summary>
        /// Shared by all four page buttons. MouseDown stamps it, and the matching MouseUp measures
        /// the hold to tell a click from a long press.
        /// </summary>
        DateTime click_Started;

        /// <summary>
        /// 1-based selected preset number. 0 means nothing is selected, and most handlers refuse to
        /// act on 0.
        /// </summary>
        public int mSelectedNum;
        public string mSelectedName;
        /// <summary>
        /// 0 selects the video set of arrays, pages and names; 1 selects the audio set.
        /// </summary>
        public int mCurAvSelected;

        /// <summary>
        /// Working routing for the selected preset, one entry per output (0-based index). Each
        /// entry holds the 1-based input routed to that output, or 0 for none. Allocated with
        /// mIO_Count entries only in SetUibyMaxPageChange.
        /// </summary>
        public int[] mCurVideoPresetChannelStatus;
        public int[] mCurAudioPresetChannelStatus;

        public SolidColorBrush mBrNone = null;
        public SolidColorBrush mBrGreen = null;
        public SolidColorBrush mBrAmber = null;
        public SolidColorBrush mBrRed = null;

        public SolidColorBrush mBrSelected = null;
        public SolidColorBrush mBrNonSelected = null;

        public SolidColorBrush mBrBorderLineNone = null;
        public SolidColorBrush mBrBorderLineSelected = null;

        public bool mbFirstFlag = true;

        /// <summary>
        /// Number of 10-channel pages, rounded up. mMaxPageMod is the size of the partial last
        /// page, or 0 when the count divides evenly.
        /// </summary>
        public int mMaxPage;
        public int mMaxPageMod;
        public bool mApplyVideoFlag;
        public bool mApplyAudioFlag;

        /// <summary>
        /// 1-based page numbers for each axis and mode. Next and previous wrap between 1 and
        /// mMaxPage.
        /// </summary>
        public int mCurVideoInputPage;
        public int mCurVideoOutputPage;
        public int mCurAudioInputPage;
        public int mCurAudioOutputPage;

        /// <summary>
        /// 0-based offset of the first channel shown on each axis.
        /// SetVideo/AudioPresetMapUiByPageChange derive it from the page and use it for numbers,
        /// names and highlights.
        /// </summary>
        public int mCurVideoInputStartup;
        public int mCurVideoOutputStartup;
        public int mCurAudioInputStartup;
        public int mCurAudioOutputStartup;

        public PresetWindow()
        {
            InitializeComponent();
            InitControls();
        }

        private void UserControl_Loaded(
            object sender,
            RoutedEventArgs e
            )
        {
            // The as cast yields null if the host is not a MainWindow. Later calls into
            // mMainWindow then fail.
            mMainWindow = Window.GetWindow(this) as MainWindow;

            if (mbFirstFlag)
            {
                mbFirstFlag = false;
            }
        }    

        /// <summary>
        /// Loads the clicked preset into the working array and redraws the grid. SelectedIndex is
        /// -1 when the selection is cleared, for example while SetPresetListviewUi rebuilds the
        /// items; that case is ignored.
        /// </summary>
        private void PresetListView_SelectionChanged(
            object sender,
            SelectionChangedEventArgs e
            )
        {
            int i = this.PresetListView.SelectedIndex;
            if (-1 != i)
            {
                this.PresetNameTextBox.Text = 
                    this.mPresetNameItems[i].Name;
                this.PresetNameTextBox.Focus();

                this.mSelectedNum = i + 1;
                this.mSelectedName = this.mPresetNameItems[i].Name;

                // A non-empty name means the slot is saved. If MainWindow already holds data for
                // it (the ResFlag entry is set), the cached routing is shown at once. A channel
                // info request is sent in either case, so the grid can refresh when the answer
                // arrives.
                if (0 == this.mCurAvSelected)
                {
                    if (this.mSelectedName.Length > 0)
                    {
                        if (this.mMainWindow.mVideoPresetResFlag[this.mSelectedNum - 1])
                        {
                            this.CopyOriginalPresetDataToCurrent();
                            this.SetVideoPresetMapUiByPageChange();
                        }

                        this.mMainWindow.SendVideoPresetChannelInfoReq(
                                                                    this.mSelectedNum);
                    }
                    else
                    {
                        // Clear data & UI
                        this.ResetCurrentPresetChannelData();
                        this.ResetPresetChannelStatusUi();
                    }
                }
                else
                {
                    if (this.mSelectedName.Length > 0)
                    {
                        if (this.mMainWindow.mAudioPresetResFlag[this.mSelectedNum - 1])
                        {
                            this.CopyOriginalPresetDataToCurrent();
                            this.SetAudioPresetMapUiByPageChange();
                        }

                        this.mMainWindow.SendAudioPresetChannelInfoReq(
                                                                    this.mSelectedNum);
                    }
                    else
                    {
                        // Clear data & UI
                        this.ResetCurrentPresetChannelData();
                        this.ResetPresetChannelStatusUi();
                    }
                }
            }
        }

        /// <summary>
        /// Both radio buttons share this handler. The mCurAvSelected checks make it act only on a
        /// real switch of mode, not on a recheck of the current one.
        /// </summary>
        private void AvRadio_Checked(
            object sender,
            RoutedEventArgs e
            )
        {
           if (true == this.mRadioVideo.IsChecked)
           {
                // Switching mode drops the selection, because preset numbers and names belong to
                // one mode. It then clears the working data of the mode being left. Next it flips
                // mCurAvSelected, refills the list with the other mode's names and redraws with
                // that mode's pages.
                if (1 == this.mCurAvSelected)
                {
                    this.mSelectedNum = 0;
                    this.mSelectedName = "";
                    this.PresetNameTextBox.Text = "";
                    this.ResetCurrentPresetChannelData();
                    this.ResetPresetChannelStatusUi();

                    this.mCurAvSelected = 0;
                    this.SetPresetListviewUi();
                    this.SetVideoPresetMapUiByPageChange();
                }
           }
           else
           {
                if (0 == this.mCurAvSelected)
                {
                    this.mSelectedNum = 0;
                    this.mSelectedName = "";
                    this.PresetNameTextBox.Text = "";
                    this.ResetCurrentPresetChannelData();
                    this.ResetPresetChannelStatusUi();

                    this.mCurAvSelected = 1;
                    this.SetPresetListviewUi();
                    this.SetAudioPresetMapUiByPageChange();
                }
           }
        }

        /// <summary>
        /// Toggles one route in the working array only; nothing is sent until Save. The button text
        /// holds the channel numbers, for example "3 → 12". Removing the spaces and splitting on
        /// the arrow gives input 3 and output 12.
        /// </summary>
        private void MapButton_Click(
            object sender,
            RoutedEventArgs e
            )
        {
            string[] strLabels;
            int inputNum = 0;
            int outputNum = 0;
            int inputNumR = 0;

            if (this.mSelectedNum == 0)
            {
                MessageBox.Show("Select a [Preset].", "Alert");
                return;
            }

            strLabels = ((sender as Button).Content as string).Replace(" ", "").Split('→');
            inputNum = int.Parse(strLabels[0]);
            outputNum = int.Parse(strLabels[1]);

            // Each output holds one input. Clicking the input already routed to that output clears
            // it to 0; any other input replaces the old one. The grid is then redrawn to show the
            // change.
            if (0 == this.mCurAvSelected)
            {
                inputNumR = this.mCurVideoPresetChannelStatus[outputNum - 1];
                if (inputNum == inputNumR)
                {
                    inputNum = 0;
                }
                this.mCurVideoPresetChannelStatus[outputNum - 1] = inputNum;
                this.SetVideoPresetMapUiByPageChange();
            }
            else
            {
                inputNumR = this.mCurAudioPresetChannelStatus[outputNum - 1];
                if (inputNum == inputNumR)
                {
                    inputNum = 0;
                }
                this.mCurAudioPresetChannelStatus[outputNum - 1] = inputNum;
                this.SetAudioPresetMapUiByPageChange();
            }
        }
        
        /// <summary>
        /// Steps back one input page and redraws. Page 1 wraps to the last page, mMaxPage. The
        /// other three step procs follow the same pattern for their axis and direction.
        /// </summary>
        private void InputPrevProc()
        {
            if (0 == this.mCurAvSelected)
            {
                if (1 < this.mCurVideoInputPage)
                {
                    this.mCurVideoInputPage--;
                    this.SetVideoPresetMapUiByPageChange();
                }
                else
                {
                    this.mCurVideoInputPage = mMaxPage;
                    this.SetVideoPresetMapUiByPageChange();
                }
            }
            else
            {
                if (1 < this.mCurAudioInputPage)
                {
                    this.mCurAudioInputPage--;
                    this.SetAudioPresetMapUiByPageChange();
                }
                else
                {
                    this.mCurAudioInputPage = mMaxPage;
                    this.SetAudioPresetMapUiByPageChange();
                }
            }
        }

        /// <summary>
        /// Steps forward one input page, wrapping from mMaxPage back to page 1.
        /// </summary>
        private void InputNextProc()
        {
            if (0 == this.mCurAvSelected)
            {
                if (mMaxPage > this.mCurVideoInputPage)
                {
                    this.mCurVideoInputPage++;
                    this.SetVideoPresetMapUiByPageChange();
                }
                else
                {
                    this.mCurVideoInputPage = 1;
                    this.SetVideoPresetMapUiByPageChange();
                }
            }
            else
            {
                if (mMaxPage > this.mCurAudioInputPage)
                {
                    this.mCurAudioInputPage++;
                    this.SetAudioPresetMapUiByPageChange();
                }
                else
                {
                    this.mCurAudioInputPage = 1;
                    this.SetAudioPresetMapUiByPageChange();
                }
            }
        }

        private void OutputPrevProc()
        {
            if (0 == this.mCurAvSelected)
            {
                if (1 < this.mCurVideoOutputPage)
                {
                    this.mCurVideoOutputPage--;
                    this.SetVideoPresetMapUiByPageChange();
                }
                else
                {
                    this.mCurVideoOutputPage = mMaxPage;
                    this.SetVideoPresetMapUiByPageChange();
                }
            }
            else
            {
                if (1 < this.mCurAudioOutputPage)
                {
                    this.mCurAudioOutputPage--;
                    this.SetAudioPresetMapUiByPageChange();
                }
                else
                {
                    this.mCurAudioOutputPage = mMaxPage;
                    this.SetAudioPresetMapUiByPageChange();
                }
            }
        }

        private void OutputNextProc()
        {
            if (0 == this.mCurAvSelected)
            {
                if (mMaxPage > this.mCurVideoOutputPage)
                {
                    this.mCurVideoOutputPage++;
                    this.SetVideoPresetMapUiByPageChange();
                }
                else
                {
                    this.mCurVideoOutputPage = 1;
                    this.SetVideoPresetMapUiByPageChange();
                }
            }
            else
            {
                if (mMaxPage > this.mCurAudioOutputPage)
                {
                    this.mCurAudioOutputPage++;
                    this.SetAudioPresetMapUiByPageChange();
                }
                else
                {
                    this.mCurAudioOutputPage = 1;
                    this.SetAudioPresetMapUiByPageChange();
                }
            }
        }

        /// <summary>
        /// Opens the page picker for the input axis. Passing mMaxPage and mMaxPageMod lets it build
        /// its list. ShowDialog blocks until it closes, and an mSelectedPage of 0 is taken as no
        /// choice.
        /// </summary>
        private void InputLongClickProc()
        {
            PageSelectWindow pageSelectWindow = new PageSelectWindow();

            pageSelectWindow.mMainWindow = this.mMainWindow;
            pageSelectWindow.mInputFlag = true;
            pageSelectWindow.mMaxPage = this.mMaxPage;
            pageSelectWindow.mMaxPageMod = this.mMaxPageMod;
            pageSelectWindow.InitListView();
            pageSelectWindow.ShowDialog();

            if (pageSelectWindow.mSelectedPage != 0)
            {
                if (0 == this.mCurAvSelected)
                {
                    this.mCurVideoInputPage = pageSelectWindow.mSelectedPage;
                    this.SetVideoPresetMapUiByPageChange();
                }
                else
                {
                    this.mCurAudioInputPage = pageSelectWindow.mSelectedPage;
                    this.SetAudioPresetMapUiByPageChange();
                }
            }
        }

        /// <summary>
        /// Same as InputLongClickProc, but with mInputFlag false so the chosen page goes to the
        /// output axis.
        /// </summary>
        private void OutputLongClickProc()
        {
            PageSelectWindow pageSelectWindow = new PageSelectWindow();

            pageSelectWindow.mMainWindow = this.mMainWindow;
            pageSelectWindow.mInputFlag = false;
            pageSelectWindow.mMaxPage = this.mMaxPage;
            pageSelectWindow.mMaxPageMod = this.mMaxPageMod;
            pageSelectWindow.InitListView();
            pageSelectWindow.ShowDialog();

            if (pageSelectWindow.mSelectedPage != 0)
            {
                if (0 == this.mCurAvSelected)
                {
                    this.mCurVideoOutputPage = pageSelectWindow.mSelectedPage;
                    this.SetVideoPresetMapUiByPageChange();
                }
                else
                {
                    this.mCurAudioOutputPage = pageSelectWindow.mSelectedPage;
                    this.SetAudioPresetMapUiByPageChange();
                }
            }
        }

        private void InputPrev_MouseDown(
            object sender,
            MouseButtonEventArgs e
            )
        {
            click_Started = DateTime.Now;
        }

        private void InputPrev_MouseUp(
            object sender,
            MouseButtonEventArgs e
            )
        {
            // A hold longer than one second between press and release opens the page picker;
            // anything shorter steps one page. The same rule applies to the other three MouseUp
            // handlers.
            if ((DateTime.Now - click_Started).TotalSeconds > 1)
            {
                InputLongClickProc();
            }
            else
            {
                InputPrevProc();
            }
        }

        private void InputNext_MouseDown(
            object sender,
            MouseButtonEventArgs e
            )
        {
            click_Started = DateTime.Now;
        }

        private void InputNext_MouseUp(
            object sender,
            MouseButtonEventArgs e
            )
        {
            if ((DateTime.Now - click_Started).TotalSeconds > 1)
            {
                InputLongClickProc();
            }
            else
            {
                InputNextProc();
            }
        }       

        private void OutputPrev_MouseDown(
            object sender,
            MouseButtonEventArgs e
            )
        {
            click_Started = DateTime.Now;
        }

        private void OutputPrev_MouseUp(
            object sender,
            MouseButtonEventArgs e
            )
        {
            if ((DateTime.Now - click_Started).TotalSeconds > 1)
            {
                OutputLongClickProc();
            }
            else
            {
                OutputPrevProc();
            }
        }

        private void OutputNext_MouseDown(
            object sender,
            MouseButtonEventArgs e
            )
        {
            click_Started = DateTime.Now;
        }

        private void OutputNext_MouseUp(
            object sender,
            MouseButtonEventArgs e
            )
        {
            if ((DateTime.Now - click_Started).TotalSeconds > 1)
            {
                OutputLongClickProc();
            }
            else
            {
                OutputNextProc();
            }
        }

        /// <summary>
        /// Sends a new name for a saved preset. Slots with an empty stored name are rejected,
        /// because renaming one would save it without its routing. Only the empty-text case returns
        /// early; the other rejections fall through to the end.
        /// </summary>
        private void RenameButton_Click(
            object sender,
            RoutedEventArgs e
            )
        {
            string strPresetName = this.PresetNameTextBox.Text;

            if (0 == this.mSelectedNum)
            {
                MessageBox.Show("You must select a [Preset] to rename.", "Alert");
            }
            else if (0 == this.mSelectedName.Length)
            {
                MessageBox.Show("You cannot rename a [Preset] that is not saved.", "Alert");
            }
            else if (0 == strPresetName.Length)
            {
                MessageBox.Show("The [Preset] name cannot be used as a empty value.", "Alert");
                this.PresetNameTextBox.Focus();
                return;
            }
            else
            {
                if (0 == this.mCurAvSelected)
                {
                    this.mMainWindow.SendVideoPresetNameAtReq(this.mSelectedNum,
                                                              strPresetName);
                }
                else
                {
                    this.mMainWindow.SendAudioPresetNameAtReq(this.mSelectedNum,
                                                              strPresetName);
                }
            }
        }

        private void DeleteButton_Click(
            object sender,
            RoutedEventArgs e
            )
        {
            string strMsg = "";

            if (0 == this.mSelectedNum)
            {
                MessageBox.Show("You must select a [Preset] to delete.", "Alert");
            }
            else if (0 == this.mSelectedName.Length)
            {
                MessageBox.Show("You cannot delete a [Preset] that is not saved.", "Alert");
            }
            else
            {
                strMsg = "Are you sure you want to delete [Preset ";
                strMsg += this.mSelectedName;
                strMsg += "]?";
                if (MessageBox.Show(strMsg,
                                    "Warning",
                                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    if (0 == this.mCurAvSelected)
                    {
                        this.mMainWindow.SendVideoPresetNameAtReq(this.mSelectedNum,
                                                                  "");
                    }
                    else
                    {
                        this.mMainWindow.SendAudioPresetNameAtReq(this.mSelectedNum,
                                                                  "");
                    }
                }
            }
        }

        /// <summary>
        /// Saves the working routing into the selected slot. For an unsaved slot the name comes
        /// from the text box. For a saved slot the stored name is kept, and text box edits are
        /// ignored (Rename handles those).
        /// </summary>
        private void SaveButton_Click(
            object sender,
            RoutedEventArgs e
            )
        {
            int iPresetNum;
            string strPresetName;

            // This copy runs before the selection check. With no preset selected, mSelectedName
            // still picks up the text box contents.
            if (this.mSelectedName.Length == 0)
            {
                this.mSelectedName = this.PresetNameTextBox.Text;
            }

            if (this.mSelectedNum == 0)
            {
                MessageBox.Show("You must select a [Preset] to Save.", "Alert");
            }
            else if (this.mSelectedName.Length == 0)
            {
                MessageBox.Show("The [Preset] name cannot be used as a empty value.", "Alert");
                this.PresetNameTextBox.Focus();
            }
            else
            {
                iPresetNum = this.mSelectedNum;
                strPresetName = this.mSelectedName;                

                // Sends the name request first, then the channel save for the same slot.
                // Thread.Sleep pauses the UI thread 200 ms between the two sends.
                if (0 == this.mCurAvSelected)
                {
                    this.mMainWindow.SendVideoPresetNameAtReq(iPresetNum, strPresetName);

                    Thread.Sleep(200);

                    this.mMainWindow.SendVideoPresetChannelSaveAt(iPresetNum);
                }
                else
                {
                    this.mMainWindow.SendAudioPresetNameAtReq(iPresetNum, strPresetName);

                    Thread.Sleep(200);

                    this.mMainWindow.SendAudioPresetChannelSaveAt(iPresetNum);
                }
            }
        }

        /// <summary>
        /// Calls only saved presets. An unselected or unnamed slot gets an alert instead of a call
        /// request.
        /// </summary>
        private void CallButton_Click(
            object sender,
            RoutedEventArgs e
            )
        {
            if (this.mSelectedNum == 0 || this.mSelectedName.Length == 0)
            {
                MessageBox.Show("Select a Saved Preset.", "Alert");
            }
            else
            {
                if (0 == this.mCurAvSelected)
                {
                    this.mMainWindow.SendVideoPresetCallAt(this.mSelectedNum);
                }
                else
                {
                    this.mMainWindow.SendAudioPresetCallAt(this.mSelectedNum);
                }
            }
        }

        /// <summary>
        /// Called after a call succeeds. It shows a notice that closes itself after 1000 ms unless
        /// dismissed first.
        /// </summary>
        public void PresetCallResponse()
        {
            AutoClosingMessageBox.Show("Preset call OK.", "Alert", 1000);
        }

        /// <summary>
        /// Creates the colour brushes, resets the mode, selection and page state, and binds the
        /// named XAML elements into the arrays. It runs from the constructor, before mMainWindow
        /// exists, so it touches no MainWindow data. Both axes start at page 1 with labels 1..10.
        /// </summary>
        public void InitControls()
        {
            string strButtonName = "";
            string strMapButton = "";

            this.mBrNone = new SolidColorBrush(
                                        Color.FromArgb(255, 82, 82, 82));

            this.mBrGreen = new SolidColorBrush(
                                       Color.FromArgb(255, 56, 141, 78));

            this.mBrAmber = new SolidColorBrush(
                                      Color.FromArgb(255, 214, 160, 0));

            this.mBrRed = new SolidColorBrush(
                                      Color.FromArgb(255, 255, 99, 71));

            this.mBrSelected = new SolidColorBrush(
                                       Color.FromArgb(255, 0, 122, 204));

            this.mBrNonSelected = new SolidColorBrush(
                                       Color.FromArgb(255, 81, 92, 107));

            this.mBrBorderLineNone = new SolidColorBrush(
                                       Color.FromArgb(255, 30, 30, 30));

            this.mBrBorderLineSelected = new SolidColorBrush(
                                       Color.FromArgb(255, 235, 28, 36));

            // Setting IsChecked here can raise AvRadio_Checked. It does nothing because
            // mCurAvSelected is already 0.
            this.mCurAvSelected = 0;
            this.mRadioVideo.IsChecked = true;
            this.mSelectedNum = 0;
            this.mSelectedName = "";

            this.mMaxPage = 0;
            this.mMaxPageMod = 0;
            this.mApplyVideoFlag = false;
            this.mApplyAudioFlag = false;

            this.mCurVideoInputPage = 1;
            this.mCurVideoOutputPage = 1;
            this.mCurAudioInputPage = 1;
            this.mCurAudioOutputPage = 1;

            this.mCurVideoInputStartup = 1;
            this.mCurVideoOutputStartup = 1;
            this.mCurAudioInputStartup = 1;
            this.mCurAudioOutputStartup = 1;

            for (int i = 0; i < 10; i++)
            {
                // Set Input button Name
                strButtonName = "InputButton";
                strButtonName += (i + 1).ToString();
                this.mInputButton[i] 
                        = (Button)this.FindName(strButtonName);                
                this.mInputButton[i].Background = mBrNone;

                strButtonName = "InputNumber";
                strButtonName += (i + 1).ToString();
                this.mInputNumber[i]
                        = (TextBlock)this.FindName(strButtonName);
                this.mInputNumber[i].Text = (i + 1).ToString();

                strButtonName = "InputName";
                strButtonName += (i + 1).ToString();
                this.mInputName[i]
                        = (TextBlock)this.FindName(strButtonName);
                // A two-line blank placeholder, likely there to keep the name row's height until
                // real names arrive from SetInputNamesUi.
                this.mInputName[i].Text = " \n ";

                // Set Output button Name
                strButtonName = "OutputButton";
                strButtonName += (i + 1).ToString();
                this.mOutputButton[i]
                        = (Button)this.FindName(strButtonName);
                this.mOutputButton[i].Background = mBrNone;
                
                strButtonName = "OutputNumber";
                strButtonName += (i + 1).ToString();
                this.mOutputNumber[i]
                        = (TextBlock)this.FindName(strButtonName);
                this.mOutputNumber[i].Text = (i + 1).ToString();

                strButtonName = "OutputName";
                strButtonName += (i + 1).ToString();
                this.mOutputName[i]
                        = (TextBlock)this.FindName(strButtonName);
                this.mOutputName[i].Text = " \n ";

                // Set Map Button Name
                for (int j = 0; j < 10; j++)
                {
                    // The element name puts the input first and the output second, for example
                    // MapButton3_7 for j = 2, i = 6. That button is stored at [2, 6] with content
                    // "3 → 7". MapButton_Click parses its channels back out of this content.
                    strButtonName = "MapButton";
                    strButtonName += (j + 1).ToString();
                    strButtonName += "_";
                    strMapButton = (j + 1).ToString();
                    strMapButton += " → ";
                    strButtonName += (i + 1).ToString();
                    this.mMapButton[j, i] 
                        = (Button)this.FindName(strButtonName);
                    strMapButton += (i + 1).ToString();
                    this.mMapButton[j, i].Content = strMapButton;
                    this.mMapButton[j, i].Background = mBrNonSelected;

                    // Removing before adding keeps at most one copy of the handler per button,
                    // even if InitControls runs again.
                    this.mMapButton[j, i].Click -= MapButton_Click;
                    this.mMapButton[j, i].Click += MapButton_Click;
                }
            }
        }
        
        /// <summary>
        /// Splits a label over two lines by inserting a line break after the 7th character.
        /// "Camera12" becomes "Camera1" and "2"; labels of 7 characters or fewer are returned
        /// unchanged.
        /// </summary>
        public string Convert2Line14String(
            string strLabel
            )
        {
            string strTemp = strLabel;

            if (strTemp.Length > 7)
            {
                strTemp = strTemp.Insert(7, "\r\n");
            }

            return strTemp;
        }

        /// <summary>
        /// Fills the 10 input name cells from MainWindow's name array for the current mode. It
        /// reads entries startup + 0 through startup + 9, where startup is the current input
        /// offset.
        /// </summary>
        public void SetInputNamesUi()
        {
            int iIoStartNum = 0;

            if (this.mCurAvSelected == 0)
            {
                iIoStartNum = this.mCurVideoInputStartup;
            }
            else
            {
                iIoStartNum = this.mCurAudioInputStartup;
            }

            for (int i = 0; i < 10; i++)
            {
                if (this.mCurAvSelected == 0)
                {
                    string strTemp = 
                        this.mMainWindow.mStrVideoInputNames[iIoStartNum + i];

                    this.mInputName[i].Text = Convert2Line14String(strTemp);
                }
                else
                {
                    string strTemp =
                        this.mMainWindow.mStrAudioInputNames[iIoStartNum + i];

                    this.mInputName[i].Text = Convert2Line14String(strTemp);
                }
            }
        }

        /// <summary>
        /// Output counterpart of SetInputNamesUi, reading from the current mode's output offset.
        /// </summary>
        public void SetOutputNamesUi()
        {
            int iIoStartNum = 0;

            if (this.mCurAvSelected == 0)
            {
                iIoStartNum = this.mCurVideoOutputStartup;
            }
            else
            {
                iIoStartNum = this.mCurAudioOutputStartup;
            }

            for (int i = 0; i < 10; i++)
            {
                if (this.mCurAvSelected == 0)
                {
                    string strTemp =
                        this.mMainWindow.mStrVideoOutputNames[iIoStartNum + i];

                    this.mOutputName[i].Text = Convert2Line14String(strTemp);
                }
                else
                {
                    string strTemp =
                        this.mMainWindow.mStrAudioOutputNames[iIoStartNum + i];

                    this.mOutputName[i].Text = Convert2Line14String(strTemp);
                }
            }
        }

        /// <summary>
        /// Relabels every grid button with absolute channel numbers. Button [j, i] reads "input →
        /// output" as (j + 1 + input offset) → (i + 1 + output offset). MapButton_Click relies on
        /// these labels.
        /// </summary>
        public void SetMapNumUi()
        {
            int iInputStartNum = 0;
            int iOutputStartNum = 0;
            string strMapUiNum = "";

            if (this.mCurAvSelected == 0)
            {
                iInputStartNum = this.mCurVideoInputStartup;
                iOutputStartNum = this.mCurVideoOutputStartup;
            }
            else
            {
                iInputStartNum = this.mCurAudioInputStartup;
                iOutputStartNum = this.mCurAudioOutputStartup;
            }

            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    strMapUiNum = (j + 1 + iInputStartNum).ToString();
                    strMapUiNum += " → ";
                    strMapUiNum += (i + 1 + iOutputStartNum).ToString();

                    this.mMapButton[j, i].Content = strMapUiNum;
                }
            }
        }

        /// <summary>
        /// Recomputes paging after MainWindow learns the channel count. It reallocates both working
        /// routing arrays, so any edits are dropped, and returns both modes to page 1. With
        /// mIO_Count 0 the arrays are left as they were and no redraw happens.
        /// </summary>
        public void SetUibyMaxPageChange()
        {
            int iMaxIoCnt = this.mMainWindow.mIO_Count;

            // Page Max, Page Max Mod
            if (0 == iMaxIoCnt)
            {
                this.mMaxPage = 0;
                this.mMaxPageMod = 0;
            }
            else
            {
                this.mCurVideoPresetChannelStatus = new int[iMaxIoCnt];
                this.mCurAudioPresetChannelStatus = new int[iMaxIoCnt];

                for (int i = 0; i < iMaxIoCnt; i++)
                {
                    this.mCurVideoPresetChannelStatus[i] = 0;
                    this.mCurAudioPresetChannelStatus[i] = 0;
                }

                // Integer division plus a rounded-up remainder page. For 25 channels: 25 / 10 = 2,
                // 25 % 10 = 5, so mMaxPage = 3 and mMaxPageMod = 5.
                this.mMaxPage = iMaxIoCnt / 10;
                this.mMaxPageMod = iMaxIoCnt % 10;

                if (this.mMaxPageMod != 0)
                {
                    this.mMaxPage++;
                }
            }

            // Page Change UI
            if (this.mMaxPage != 0)
            {
                this.mCurVideoInputPage = 1;
                this.mCurVideoOutputPage = 1;
                this.mCurAudioInputPage = 1;
                this.mCurAudioOutputPage = 1;

                this.mCurVideoInputStartup = 0;
                this.mCurVideoOutputStartup = 0;
                this.mCurAudioInputStartup = 0;
                this.mCurAudioOutputStartup = 0;

                // Both modes are redrawn. The audio call runs last, but both use offset 0 here, so
                // the number cells match either mode.
                this.SetVideoPresetMapUiByPageChange();
                this.SetAudioPresetMapUiByPageChange();
            }
        }

        /// <summary>
        /// Turns the video page numbers into 0-based offsets, rewrites the number cells, and
        /// refreshes labels, names and highlights. Call it after any change to a video page or to
        /// the video working array.
        /// </summary>
        public void SetVideoPresetMapUiByPageChange()
        {
            this.mCurVideoInputStartup = (this.mCurVideoInputPage - 1) * 10;
            this.mCurVideoOutputStartup = (this.mCurVideoOutputPage - 1) * 10;

            // The last page is shifted back so it shows a full 10 channels ending at the final
            // one, not running past it. With 25 channels, page 3 starts at 20 − (10 − 5) = 15 and
            // shows 16..25, overlapping page 2.
            if (this.mMaxPage == this.mCurVideoInputPage
                && 0 != this.mMaxPageMod)
            {
                this.mCurVideoInputStartup -= (10 - this.mMaxPageMod);
            }

            if (this.mMaxPage == this.mCurVideoOutputPage
                && 0 != this.mMaxPageMod)
            {
                this.mCurVideoOutputStartup -= (10 - this.mMaxPageMod);
            }

            for (int i = 0; i < 10; i++)
            {
                this.mInputNumber[i].Text = (i + 1 + this.mCurVideoInputStartup).ToString();
                this.mOutputNumber[i].Text = (i + 1 + this.mCurVideoOutputStartup).ToString();
            }

            this.SetMapNumUi();
            this.SetInputNamesUi();
            this.SetOutputNamesUi();
            this.SetPresetChannelStatusUi();
        }

        /// <summary>
        /// Audio counterpart of SetVideoPresetMapUiByPageChange, with the same last-page shift.
        /// </summary>
        public void SetAudioPresetMapUiByPageChange()
        {
            this.mCurAudioInputStartup = (this.mCurAudioInputPage - 1) * 10;
            this.mCurAudioOutputStartup = (this.mCurAudioOutputPage - 1) * 10;

            if (this.mMaxPage == this.mCurAudioInputPage
                && 0 != this.mMaxPageMod)
            {
                this.mCurAudioInputStartup -= (10 - this.mMaxPageMod);
            }

            if (this.mMaxPage == this.mCurAudioOutputPage
                && 0 != this.mMaxPageMod)
            {
                this.mCurAudioOutputStartup -= (10 - this.mMaxPageMod);
            }

            for (int i = 0; i < 10; i++)
            {
                this.mInputNumber[i].Text = (i + 1 + this.mCurAudioInputStartup).ToString();
                this.mOutputNumber[i].Text = (i + 1 + this.mCurAudioOutputStartup).ToString();
            }

            this.SetMapNumUi();
            this.SetInputNamesUi();
            this.SetOutputNamesUi();
            this.SetPresetChannelStatusUi();
        }

        /// <summary>
        /// Sets every grid button to the unselected colour without touching any routing data.
        /// </summary>
        public void ResetPresetChannelStatusUi()
        {
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    this.mMapButton[j, i].Background = mBrNonSelected;
                }
            }
        }

        /// <summary>
        /// Clears only the current mode's working array, one entry per channel. The array must
        /// already be allocated by SetUibyMaxPageChange.
        /// </summary>
        public void ResetCurrentPresetChannelData()
        {
            int iMaxCnt = this.mMainWindow.mIO_Count;

            for (int i = 0; i < iMaxCnt; i++)
            {
                if (this.mCurAvSelected == 0)
                {
                    this.mCurVideoPresetChannelStatus[i] = 0;
                }
                else
                {
                    this.mCurAudioPresetChannelStatus[i] = 0;
                }
            }
        }

        /// <summary>
        /// Loads the selected preset's routing from MainWindow's flat store into the current mode's
        /// working array. Buffer.BlockCopy works in bytes, so each count is multiplied by 4 for the
        /// 4-byte entries. Preset n occupies mIO_Count entries starting at entry (n − 1) ×
        /// mIO_Count. With 16 channels, preset 3 copies 64 bytes starting at byte 128, which is
        /// entries 32..47. With nothing selected it copies nothing.
        /// </summary>
        public void CopyOriginalPresetDataToCurrent()
        {
            int iMaxCnt = 0;
            int iByteCnt = 0;
            int iSrcStartPos = 0;

            if (0 < this.mSelectedNum)
            {
                iMaxCnt = this.mMainWindow.mIO_Count;
                iByteCnt = iMaxCnt * 4; // "* 4" - DWORD
                iSrcStartPos = (this.mSelectedNum - 1) * iMaxCnt * 4; // "* 4" - DWORD

                if (this.mCurAvSelected == 0)
                {
                    // Copy original data to current data
                    System.Buffer.BlockCopy(
                            this.mMainWindow.mVideoPresetChannelStatus,
                            iSrcStartPos,
                            this.mCurVideoPresetChannelStatus,
                            0,
                            iByteCnt
                            );
                }
                else
                {
                    // Copy original data to current data
                    System.Buffer.BlockCopy(
                            this.mMainWindow.mAudioPresetChannelStatus,
                            iSrcStartPos,
                            this.mCurAudioPresetChannelStatus,
                            0,
                            iByteCnt
                            );
                }                
            }
        }

        /// <summary>
        /// Callback path after MainWindow stores fresh routing for the selected preset. It
        /// overwrites any unsaved grid edits with the stored data.
        /// </summary>
        public void SetPresetChannelStatusUibyResponse()
        {
            // Copy original data to current data
            this.CopyOriginalPresetDataToCurrent();
            // Update preset channel status UI
            this.SetPresetChannelStatusUi();
        }

        /// <summary>
        /// Highlights one button per visible output row: the column of the input routed to it, when
        /// that input is on the current input page. When nothing is selected the old highlights are
        /// left in place.
        /// </summary>
        public void SetPresetChannelStatusUi()
        {
            int iOutputStartNum = 0;
            int iInputStartNum = 0;
            int iInputMin = 0;
            int iInputMax = 0;

            if (0 < this.mSelectedNum)
            {
                // Reset all UI
                this.ResetPresetChannelStatusUi();

                // Set preset channel status UI
                if (this.mCurAvSelected == 0)
                {
                    iOutputStartNum = this.mCurVideoOutputStartup;
                    iInputStartNum = this.mCurVideoInputStartup;
                }
                else
                {
                    iOutputStartNum = this.mCurAudioOutputStartup;
                    iInputStartNum = this.mCurAudioInputStartup;
                }

                // The bounds use 1-based input numbers against a 0-based offset. With an input
                // offset of 10, inputs 11..20 show, and 0 (no route) fails the lower bound. If
                // output row 2 holds input 14, the highlighted column is 14 − 10 − 1 = 3, the
                // button labelled "14 → 3" when the output offset is 0.
                iInputMin = iInputStartNum;
                iInputMax = iInputStartNum + 10;
                for (int i = 0; i < 10; i++)
                {
                    if (this.mCurAvSelected == 0)
                    {
                        int iInputNum = this.mCurVideoPresetChannelStatus[iOutputStartNum + i];
                        if (iInputMin < iInputNum
                            && iInputMax >= iInputNum)
                        {
                            int iInputUiNum = iInputNum - iInputMin - 1;
                            this.mMapButton[iInputUiNum, i].Background = mBrSelected;
                        }
                    }
                    else
                    {
                        int iInputNum = this.mCurAudioPresetChannelStatus[iOutputStartNum + i];
                        if (iInputMin < iInputNum
                            && iInputMax >= iInputNum)
                        {
                            int iInputUiNum = iInputNum - iInputMin - 1;
                            this.mMapButton[iInputUiNum, i].Background = mBrSelected;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the preset rows from the current mode's names. ItemsSource is detached first
        /// because WPF does not allow Items.Clear while an ItemsSource is set. Reattaching the same
        /// array makes the list show the new items.
        /// </summary>
        public void SetPresetListviewUi()
        {
            if (0 < this.PresetListView.Items.Count)
            {
                this.PresetListView.ItemsSource = null;
                this.PresetListView.Items.Clear();
            }

            for (int i = 0; i < MainWindow.PresetCount; i++)
            {
                PresetNameItem item = new PresetNameItem();

                item.Num = (i + 1);
                if (0 == this.mCurAvSelected)
                {
                    item.Name = mMainWindow.mStrVideoPresetNames[i];
                }
                else
                {
                    item.Name = mMainWindow.mStrAudioPresetNames[i];
                }
                
                this.mPresetNameItems[i] = item;
            }

            this.PresetListView.ItemsSource = this.mPresetNameItems;
        }

        /// <summary>
        /// MainWindow calls this when preset names arrive. The list is refreshed only if the names
        /// belong to the mode on screen; otherwise nothing changes. The working routing and
        /// highlights are cleared, but mSelectedNum and mSelectedName keep their old values.
        /// </summary>
        public void SetPresetListviewUiByResponse(
            bool bVideo
            )
        {
            // Video Names Update
            if (bVideo && 0 == this.mCurAvSelected)
            {
                // Clear data & UI
                this.ResetCurrentPresetChannelData();
                this.ResetPresetChannelStatusUi();

                // Update List Ui
                if (0 < this.PresetListView.Items.Count)
                {
                    this.PresetListView.ItemsSource = null;
                    this.PresetListView.Items.Clear();
                }

                for (int i = 0; i < MainWindow.PresetCount; i++)
                {
                    PresetNameItem item = new PresetNameItem();

                    item.Num = (i + 1);
                    item.Name = mMainWindow.mStrVideoPresetNames[i];

                    this.mPresetNameItems[i] = item;
                }

                this.PresetListView.ItemsSource = this.mPresetNameItems;

            }
            // Audio Names Update
            else if (!bVideo && 1 == this.mCurAvSelected)
            {
                // Clear data & UI
                this.ResetCurrentPresetChannelData();
                this.ResetPresetChannelStatusUi();

                // Update List Ui
                if (0 < this.PresetListView.Items.Count)
                {
                    this.PresetListView.ItemsSource = null;
                    this.PresetListView.Items.Clear();
                }

                for (int i = 0; i < MainWindow.PresetCount; i++)
                {
                    PresetNameItem item = new PresetNameItem();

                    item.Num = (i + 1);
                    item.Name = mMainWindow.mStrAudioPresetNames[i];

                    this.mPresetNameItems[i] = item;
                }

                this.PresetListView.ItemsSource = this.mPresetNameItems;
            }
        }
    }
}
