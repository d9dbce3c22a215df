/*
 * Drives the information panel, which shows device status, a newest-first event log, and paged
 * views of video, audio and I/O channel state read from the hosting MainWindow. Each paged view
 * uses the same scheme: a channel count gives a maximum page count by ceiling division and a
 * remainder (the "Mod" fields), the current page gives a zero-based start offset, and a render
 * method relabels a fixed pool of controls from that offset. Video and audio show 50 rows per
 * page; input and output show 100 buttons per page. The render methods read mMainWindow, so they
 * can run only after UserControl_Loaded has set it.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CyroNex
{
    /// <summary>
    /// 정보에 필요한 기능 작성
    /// </summary>
    public partial class InfoWindow : UserControl
    {
        /// <summary>
        /// Set in UserControl_Loaded from the containing window. Every method that reads device
        /// data through it needs the control to be loaded first.
        /// </summary>
        public MainWindow mMainWindow = null;

        /// <summary>
        /// A value of 1 means on. The Set...UiByResponse methods treat any other value as off.
        /// </summary>
        public Int32 mFanTrayStatus;
        public Int32 mPowerStatus1;
        public Int32 mPowerStatus2;

        /// <summary>
        /// This list is the ListView's ItemsSource, with the newest entry at index 0. A List does
        /// not raise change notifications, so callers must refresh the view after changing it.
        /// </summary>
        public List<EventLogListItem> mEventLogListitems;

        /// <summary>
        /// MaxPage is the ceiling of channels / 50 and MaxPageMod is the remainder. CurPage is
        /// 1-based. Startup holds the zero-based index of the first channel on the current page
        /// once a page has been rendered.
        /// </summary>
        public Int32 mVideoMaxPage;
        public Int32 mVideoMaxPageMod;
        public Int32 mCurVideoPage;
        public Int32 mCurVideoStartup;

        /// <summary>
        /// Same paging scheme as the video fields, applied to the audio rows.
        /// </summary>
        public Int32 mAudioMaxPage;
        public Int32 mAudioMaxPageMod;
        public Int32 mCurAudioPage;
        public Int32 mCurAudioStartup;

        /// <summary>
        /// Same paging scheme for the input buttons, but with 100 buttons per page.
        /// </summary>
        public Int32 mInputMaxPage;
        public Int32 mInputMaxPageMod;
        public Int32 mCurInputPage;
        public Int32 mCurInputStartup;

        /// <summary>
        /// Same paging scheme for the output buttons, with 100 buttons per page.
        /// </summary>
        public Int32 mOutputMaxPage;
        public Int32 mOutputMaxPageMod;
        public Int32 mCurOutputPage;
        public Int32 mCurOutputStartup;

        /// <summary>
        /// Created once in InitControls and shared by every indicator. None and NonSelected double
        /// as the off or unknown state.
        /// </summary>
        public SolidColorBrush mBrNone;
        public SolidColorBrush mBrGreen;
        public SolidColorBrush mBrAmber;
        public SolidColorBrush mBrRed;
        public SolidColorBrush mBrNonSelected;
        public SolidColorBrush mBrSelected;
        public SolidColorBrush mBrPowerOn;

        /// <summary>
        /// Has the same signature as EventLogListInsert.
        /// </summary>
        public delegate void EventLogListInsertDelegate(EventLogListItem item);

        /// <summary>
        /// Each array slot i holds the XAML element whose name ends in i + 1, looked up in
        /// InitControls. Rendering relabels these fixed rows rather than creating new ones.
        /// </summary>
        public Grid[] mVideoGrid = new Grid[50];
        public TextBlock[] mVideoOutputNumText = new TextBlock[50];
        public TextBlock[] mVideoInputNumText = new TextBlock[50];

        public Grid[] mAudioGrid = new Grid[50];
        public TextBlock[] mAudioOutputNumText = new TextBlock[50];
        public TextBlock[] mAudioInputNumText = new TextBlock[50];

        /// <summary>
        /// A pool of 100 input and 100 output buttons, reused on every page. A button's Content is
        /// both its label and the channel number sent when it is clicked.
        /// </summary>
        public Button[] mInputButton = new Button[100];
        public Button[] mOutputButton = new Button[100];

        /// <summary>
        /// One event log row. Num and DateTime are display strings fixed when the row is added.
        /// EventLog is a single-line form for the list, and EventLogDetail keeps the raw text for
        /// the detail box.
        /// </summary>
        public class EventLogListItem
        {
            public Int32 Num { get; set; }
            public string DateTime { get; set; }
            public string EventLog { get; set; }
            public string EventLogDetail { get; set; }
        }

        /// <summary>
        /// InitControls needs the named elements that InitializeComponent creates, so the two calls
        /// must stay in this order.
        /// </summary>
        public InfoWindow()
        {
            InitializeComponent();
            InitControls();
        }

        /// <summary>
        /// GetWindow returns null until the control sits in a window, which is why the owner is
        /// resolved here rather than in the constructor.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            mMainWindow = Window.GetWindow(this) as MainWindow;
        }

        /// <summary>
        /// With several rows selected, the detail box shows the last item in SelectedItems. An
        /// empty selection leaves the previous detail text in place.
        /// </summary>
        private void EventLogListView_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            int nIndex = EventLogListView.SelectedItems.Count;
            if (0 == nIndex)
            {
                return;
            }

            EventLogListItem item = (EventLogListItem)EventLogListView.SelectedItems[nIndex - 1];

            EventLogDetailText.Text = item.EventLogDetail;
        }

        /// <summary>
        /// Writes only the selected rows, one per line, as tab-separated Num, DateTime and
        /// EventLog. The EventLogDetail text is not written.
        /// </summary>
        private void SaveSelectedLogButton_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = ".txt";
            saveFileDialog.Filter = "Text file (*.txt)|*.txt";
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (saveFileDialog.ShowDialog() == true)
            {
                EventLogListItem item = null;
                string strSaveText = "";

                // Rows are written in SelectedItems order, which may differ from display order.
                for (int i = 0; i < EventLogListView.SelectedItems.Count; i++)
                {
                    item = (EventLogListItem)EventLogListView.SelectedItems[i];
                    strSaveText += item.Num;
                    strSaveText += "\t";
                    strSaveText += item.DateTime;
                    strSaveText += "\t";
                    strSaveText += item.EventLog;
                    strSaveText += "\n";
                }

                // WriteAllText creates or overwrites the chosen file. If nothing is selected, an
                // empty file is still written.
                System.IO.File.WriteAllText(saveFileDialog.FileName, strSaveText, Encoding.Default);
            }
        }

        /// <summary>
        /// Writes every log row in list order, which is newest first, in the same tab-separated
        /// format as SaveSelectedLogButton_Click.
        /// </summary>
        private void SaveLogButton_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = ".txt";
            saveFileDialog.Filter = "Text file (*.txt)|*.txt";
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (saveFileDialog.ShowDialog() == true)
            {

                string strSaveText = "";
                // Save document
                foreach (EventLogListItem item in mEventLogListitems)
                {
                    strSaveText += item.Num;
                    strSaveText += "\t";
                    strSaveText += item.DateTime;
                    strSaveText += "\t";
                    strSaveText += item.EventLog;
                    strSaveText += "\n";
                }

                System.IO.File.WriteAllText(saveFileDialog.FileName, strSaveText, Encoding.Default);
            }
        }

        /// <summary>
        /// Video and audio paging stop at the ends rather than wrapping. When mVideoMaxPage is 0,
        /// neither button changes anything.
        /// </summary>
        private void VideoPrev_Click(object sender, RoutedEventArgs e)
        {
            if (1 < mCurVideoPage)
            {
                mCurVideoPage--;
                SetVideoChannelUiByPageChange();
            }
        }

        private void VideoNext_Click(object sender, RoutedEventArgs e)
        {
            if (mVideoMaxPage > mCurVideoPage)
            {
                mCurVideoPage++;
                SetVideoChannelUiByPageChange();
            }
        }

        private void AudioPrev_Click(object sender, RoutedEventArgs e)
        {
            if (1 < mCurAudioPage)
            {
                mCurAudioPage--;
                SetAudioChannelUiByPageChange();
            }
        }

        private void AudioNext_Click(object sender, RoutedEventArgs e)
        {
            if (mAudioMaxPage > mCurAudioPage)
            {
                mCurAudioPage++;
                SetAudioChannelUiByPageChange();
            }
        }

        /// <summary>
        /// Unlike video and audio, input and output paging wrap around. Prev on page 1 jumps to the
        /// last page, and Next on the last page returns to page 1.
        /// </summary>
        private void InputPrev_Click(object sender, RoutedEventArgs e)
        {
            if (1 < mCurInputPage)
            {
                mCurInputPage--;
                SetInputUiByPageChange();
            }
            else
            {
                // If mInputMaxPage is still 0, this sets the page to 0. The render then computes a
                // start offset of -100.
                mCurInputPage = mInputMaxPage;
                SetInputUiByPageChange();
            }
        }

        private void InputNext_Click(object sender, RoutedEventArgs e)
        {
            if (mInputMaxPage > mCurInputPage)
            {
                mCurInputPage++;
                SetInputUiByPageChange();
            }
            else
            {
                mCurInputPage = 1;
                SetInputUiByPageChange();
            }
        }

        /// <summary>
        /// The button's label is the 1-based channel number shown on the current page. For example,
        /// button 5 on page 2 reads "105", and that is the value passed on.
        /// </summary>
        private void InputButton_Click(object sender, RoutedEventArgs e)
        {
            // Spaces are removed before parsing. A non-numeric Content would make int.Parse throw.
            int nIndex = int.Parse((sender as Button).Content.ToString().Replace(" ", ""));

            // The first argument is true for input buttons and false for output buttons, which is
            // the only difference from OutputButton_Click.
            mMainWindow.SendVideoChannelInfoReq(true, nIndex);
        }

        private void OutputPrev_Click(object sender, RoutedEventArgs e)
        {
            if (1 < mCurOutputPage)
            {
                mCurOutputPage--;
                SetOutputUiByPageChange();
            }
            else
            {
                mCurOutputPage = mOutputMaxPage;
                SetOutputUiByPageChange();
            }
        }

        private void OutputNext_Click(object sender, RoutedEventArgs e)
        {
            if (mOutputMaxPage > mCurOutputPage)
            {
                mCurOutputPage++;
                SetOutputUiByPageChange();
            }
            else
            {
                mCurOutputPage = 1;
                SetOutputUiByPageChange();
            }
        }

        private void OutputButton_Click(object sender, RoutedEventArgs e)
        {
            int nIndex = int.Parse((sender as Button).Content.ToString().Replace(" ", ""));

            mMainWindow.SendVideoChannelInfoReq(false, nIndex);
        }

        /// <summary>
        /// Resets all state to its initial values and binds the control arrays by name. A missing
        /// or differently typed element makes the cast or the following property access throw.
        /// </summary>
        public void InitControls()
        {
            mFanTrayStatus = 0;
            mPowerStatus1 = 0;
            mPowerStatus2 = 0;

            // With MaxPage 0 no page has been computed yet. SetUibyMaxPageChange and
            // SetIOUiByMaxPageChange fill these in once mIO_Count is known.
            mVideoMaxPage = 0;
            mVideoMaxPageMod = 0;
            mCurVideoPage = 1;
            mCurVideoStartup = 1;

            mAudioMaxPage = 0;
            mAudioMaxPageMod = 0;
            mCurAudioPage = 1;
            mCurAudioStartup = 1;

            mInputMaxPage = 0;
            mInputMaxPageMod = 0;
            mCurInputPage = 1;
            mCurInputStartup = 1;

            mOutputMaxPage = 0;
            mOutputMaxPageMod = 0;
            mCurOutputPage = 1;
            mCurOutputStartup = 1;

            mBrNone = new SolidColorBrush(Color.FromArgb(255, 82, 82, 82));
            mBrGreen = new SolidColorBrush(Color.FromArgb(255, 56, 141, 78));
            mBrAmber = new SolidColorBrush(Color.FromArgb(255, 214, 160, 0));
            mBrRed = new SolidColorBrush(Color.FromArgb(255, 255, 99, 71));
            mBrSelected = new SolidColorBrush(Color.FromArgb(255, 0, 122, 204));
            mBrNonSelected = new SolidColorBrush(Color.FromArgb(255, 81, 92, 107));
            mBrPowerOn = new SolidColorBrush(Color.FromArgb(255, 136, 209, 132));

            string strName = "";

            // The video and audio rows are first labelled 1 to 50 in both columns, so page 1 reads
            // sensibly before any data arrives.
            for (int i = 0; i < 50; i++)
            {
                strName = "VideoGrid";
                strName += (i + 1).ToString();
                mVideoGrid[i] = (Grid)this.FindName(strName);
        
                strName = "VideoOutputNumText";
                strName += (i + 1).ToString();
                mVideoOutputNumText[i] = (TextBlock)this.FindName(strName);
                mVideoOutputNumText[i].Text = (i + 1).ToString();

                strName = "VideoInputNumText";
                strName += (i + 1).ToString();
                mVideoInputNumText[i] = (TextBlock)this.FindName(strName);
                mVideoInputNumText[i].Text = (i + 1).ToString();

                strName = "AudioGrid";
                strName += (i + 1).ToString();
                mAudioGrid[i] = (Grid)this.FindName(strName);

                strName = "AudioOutputNumText";
                strName += (i + 1).ToString();
                mAudioOutputNumText[i] = (TextBlock)this.FindName(strName);
                mAudioOutputNumText[i].Text = (i + 1).ToString();

                strName = "AudioInputNumText";
                strName += (i + 1).ToString();
                mAudioInputNumText[i] = (TextBlock)this.FindName(strName);
                mAudioInputNumText[i].Text = (i + 1).ToString();
            }

            for (int i = 0; i < 100; i++)
            {
                strName = "InputButton";
                strName += (i + 1).ToString();
                mInputButton[i] = (Button)this.FindName(strName);
                mInputButton[i].Background = mBrNonSelected;
                mInputButton[i].Content = (i + 1).ToString();
                // Removing the handler before adding it keeps exactly one Click handler per
                // button, even if InitControls runs more than once.
                mInputButton[i].Click -= new RoutedEventHandler(InputButton_Click);
                mInputButton[i].Click+= new RoutedEventHandler(InputButton_Click);

                strName = "OutputButton";
                strName += (i + 1).ToString();
                mOutputButton[i] = (Button)this.FindName(strName);
                mOutputButton[i].Background = mBrNonSelected;
                mOutputButton[i].Content = (i + 1).ToString();
                mOutputButton[i].Click -= new RoutedEventHandler(OutputButton_Click);
                mOutputButton[i].Click += new RoutedEventHandler(OutputButton_Click);
            }

            // Replacing the list here discards any earlier log entries and rebinds the ListView to
            // the new instance.
            mEventLogListitems = new List<EventLogListItem>();
            EventLogListView.ItemsSource = mEventLogListitems;

           
            PowerStatus1Rect.Stroke = mBrNone;
            PowerStatus2Rect.Stroke = mBrNone;
            PowerStatus1Text.Foreground = mBrNone;
            PowerStatus2Text.Foreground = mBrNone;
        }

        /// <summary>
        /// Does not refresh the ListView, so the cleared state appears the next time Items.Refresh
        /// runs.
        /// </summary>
        public void ClearAllEventLogList()
        {
            mEventLogListitems.Clear();
        }

        /// <summary>
        /// Puts the item at the top, matching the newest-first order, but does not renumber rows or
        /// refresh the view.
        /// </summary>
        public void EventLogListInsert(EventLogListItem item)
        {
            mEventLogListitems.Insert(0, item);
        }

        /// <summary>
        /// Any exception raised while building or inserting the entry is caught and discarded, so
        /// logging never interrupts the caller.
        /// </summary>
        public void AddEventLogList(string strLog)
        {

            try
            {
                EventLogListItem item = new EventLogListItem();

                // The number is taken before insertion, so entries count up from 1. For example,
                // with 3 rows present the new row gets Num 4 and appears at index 0.
                item.Num = mEventLogListitems.Count + 1;
                item.DateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // Carriage returns are shown as the two characters backslash and r, so the list
                // cell stays on one line. The detail keeps the raw string.
                item.EventLog = strLog.Replace("\r", "\\r");
                item.EventLogDetail = strLog;

                mEventLogListitems.Insert(0, item);
                // Needed because the bound List raises no change notifications. Without it the new
                // row would not appear.
                EventLogListView.Items.Refresh();

            }
            catch
            {

            }
        }

        /// <summary>
        /// Builds ": &lt;baudrate&gt; bps" from the settings control owned by MainWindow.
        /// </summary>
        public void SetRs232UiByResponse()
        {
            string strUI = ": ";

            strUI += mMainWindow.mSettingsWindowControl.mBaudrate.ToString();
            strUI += " bps";
            Rs232_Text.Text = strUI;
        }

        public void SetLanUiByResponse()
        {
            string strUI = ": ";

            strUI += mMainWindow.mSettingsWindowControl.mLanIp;
            LanIp_Text.Text = strUI;
        }

        /// <summary>
        /// Only a mode of exactly 1 is shown as ON. Every other value is shown as OFF.
        /// </summary>
        public void SetWifiUiByResponse()
        {
            string strUI = ": ";

            if (1 == mMainWindow.mSettingsWindowControl.mWifiMode)
            {
                strUI += "ON";
            }
            else
            {
                strUI += "OFF";
            }

            Wifi_Text.Text = strUI;
        }

        /// <summary>
        /// Also shows mIO_Count, the same value that the paging methods use as their channel count.
        /// </summary>
        public void SetVersionUIByResponse()
        {
            string strUI = ": ";

            strUI += mMainWindow.mStrVersion;
            Firmware_Text.Text = strUI;

            string strCount = ": ";

            strCount += mMainWindow.mIO_Count.ToString();
            IO_Channel_Text.Text = strCount;
        }

        public void SetProductIDUiByResponse()
        {
            string strUI = ": ";

            strUI += mMainWindow.mProductID.ToString();
            ProductID_Text.Text = strUI;

        }

        /// <summary>
        /// Reads mFanTrayStatus, which must be set before this call. Only 1 is shown as ON.
        /// </summary>
        public void SetFanTrayStatusUiByResponse()
        {
            if (1 == mFanTrayStatus)
            {
                FanStatus_Text.Text = ": ON";
            }
            else
            {
                FanStatus_Text.Text = ": OFF";
            }
        }

        /// <summary>
        /// Power indicators use colour alone: both the outline and the label switch between
        /// mBrPowerOn and mBrNone.
        /// </summary>
        public void SetPowerStatus1UiByResponse()
        {
            if (1 == mPowerStatus1)
            {
                PowerStatus1Rect.Stroke = mBrPowerOn;
                PowerStatus1Text.Foreground = mBrPowerOn;
            }
            else
            {
                PowerStatus1Rect.Stroke = mBrNone;
                PowerStatus1Text.Foreground = mBrNone;
            }
        }

        public void SetPowerStatus2UiByResponse()
        {
            if (1 == mPowerStatus2)
            {
                PowerStatus2Rect.Stroke = mBrPowerOn;
                PowerStatus2Text.Foreground = mBrPowerOn;
            }
            else
            {
                PowerStatus2Rect.Stroke = mBrNone;
                PowerStatus2Text.Foreground = mBrNone;
            }
        }

        /// <summary>
        /// Recomputes video and audio paging from mIO_Count and renders page 1 when there is at
        /// least one page. It should be called whenever the channel count changes. With a count of
        /// 0 nothing is redrawn, and the rows keep whatever they showed before.
        /// </summary>
        public void SetUibyMaxPageChange()
        {
            mVideoMaxPage = 0;
            mVideoMaxPageMod = 0;
            mCurVideoPage = 1;
            mCurVideoStartup = 1;

            mAudioMaxPage = 0;
            mAudioMaxPageMod = 0;
            mCurAudioPage = 1;
            mCurAudioStartup = 1;

            int nChannels = mMainWindow.mIO_Count;

            if (0 == nChannels)
            {
                mVideoMaxPage = 0;
                mVideoMaxPageMod = 0;
                mAudioMaxPage = 0;
                mAudioMaxPageMod = 0;
            }
            else
            {
                // Ceiling division by 50. For example, 120 channels gives 2 with a remainder of
                // 20, so MaxPage becomes 3 and the last page shows 20 rows.
                mVideoMaxPage = (nChannels)/ 50;
                mVideoMaxPageMod = (nChannels) % 50;

                mAudioMaxPage = (nChannels) / 50;
                mAudioMaxPageMod = (nChannels) % 50;

                if (0 != mVideoMaxPageMod)
                {
                    mVideoMaxPage++;
                }

                if (0 != mAudioMaxPageMod)
                {
                    mAudioMaxPage++;
                }
            }

            if (0 != mVideoMaxPage)
            {
                mCurVideoPage = 1;
                // Set to 0 here, but the render call below recomputes it from mCurVideoPage
                // anyway.
                mCurVideoStartup = 0;
                SetVideoChannelUiByPageChange();
            }

            if (0 != mAudioMaxPage)
            {
                mCurAudioPage = 1;
                mCurAudioStartup = 0;
                SetAudioChannelUiByPageChange();
            }
        }

        /// <summary>
        /// Clears only the input-number column. The output numbers and row visibility are left for
        /// the page render to set.
        /// </summary>
        public void ResetVideoChannelStatusUi()
        {
            for (int i = 0; i < 50; i++)
            {
                mVideoInputNumText[i].Text = "";
            }
        }

        /// <summary>
        /// Renders the current video page. It computes the start offset, then either fills a
        /// partial last page and hides the unused rows, or fills all 50 rows. Channel values come
        /// from mMainWindow.mVideoChannelStatus, indexed from 0.
        /// </summary>
        public void SetVideoChannelUiByPageChange()
        {
            ResetVideoChannelStatusUi();

            // Page 3 gives a start of 100, so row 0 shows channel 101 and reads status index 100.
            mCurVideoStartup = (mCurVideoPage - 1) * 50;

            // nCount is the number of unused rows on a partial last page. For example, a remainder
            // of 20 means rows 20 to 49 (30 rows) are hidden.
            int nCount = 50 - mVideoMaxPageMod;
            int nMaxPageMod = mVideoMaxPageMod;
            bool bPass = false;


            // A remainder of 0 means every page is full, so the last page takes the full-page
            // branch below.
            if (mVideoMaxPage == mCurVideoPage && 0 != mVideoMaxPageMod)
            {
                for (int i = 0; i < nCount; i++)
                {
                    mVideoGrid[nMaxPageMod + i].Visibility = Visibility.Hidden;
                }

                for (int i = 0; i < mVideoMaxPageMod; i++)
                {
                    mVideoOutputNumText[i].Text = (i + 1 + mCurVideoStartup).ToString();
                    Int32 value = mMainWindow.mVideoChannelStatus[i + mCurVideoStartup];

                    // A status of 0 is shown as "-" on a partial last page, but as "_" on a full
                    // page.
                    if (value != 0)
                        mVideoInputNumText[i].Text = (value).ToString();
                    else
                        mVideoInputNumText[i].Text = "-";
                }

                bPass = true;
            }

            // Full page: the rows that a partial last page may have hidden are made visible again
            // before all 50 rows are filled.
            if (false == bPass)
            {
                for (int i = 0; i < nCount; i++)
                {
                    mVideoGrid[nMaxPageMod + i].Visibility = Visibility.Visible;
                }

                // This reads 50 status entries from the start offset. On a full last page, for
                // example 100 channels on page 2, the last index read is 99.
                for (int i = 0; i < 50; i++)
                {
                    mVideoOutputNumText[i].Text = (i + 1 + mCurVideoStartup).ToString();
                    Int32 value = mMainWindow.mVideoChannelStatus[i + mCurVideoStartup];

                    if (value != 0)
                        mVideoInputNumText[i].Text = (value).ToString();
                    else
                        mVideoInputNumText[i].Text = "_";
                }
            }
        }

        public void ResetAudioChannelStatusUi()
        {
            for (int i = 0; i < 50; i++)
            {
                mAudioInputNumText[i].Text = "";
            }
        }

        /// <summary>
        /// Same logic as SetAudioChannelUiByPageChange's video counterpart, using the audio rows
        /// and mMainWindow.mAudioChannelStatus.
        /// </summary>
        public void SetAudioChannelUiByPageChange()
        {
            ResetAudioChannelStatusUi();

            mCurAudioStartup = (mCurAudioPage - 1) * 50;

            int nCount = 50 - mAudioMaxPageMod;
            int nMaxPageMod = mAudioMaxPageMod;
            bool bPass = false;


            if (mAudioMaxPage == mCurAudioPage && 0 != mAudioMaxPageMod)
            {
                for (int i = 0; i < nCount; i++)
                {
                    mAudioGrid[nMaxPageMod + i].Visibility = Visibility.Hidden;
                }

                for (int i = 0; i < mAudioMaxPageMod; i++)
                {
                    mAudioOutputNumText[i].Text = (i + 1 + mCurAudioStartup).ToString();
                    Int32 value = mMainWindow.mAudioChannelStatus[i + mCurAudioStartup];

                    if (value != 0)
                        mAudioInputNumText[i].Text = (value).ToString();
                    else
                        mAudioInputNumText[i].Text = "-";
                }

                bPass = true;
            }

            if (false == bPass)
            {
                for (int i = 0; i < nCount; i++)
                {
                    mAudioGrid[nMaxPageMod + i].Visibility = Visibility.Visible;
                }

                for (int i = 0; i < 50; i++)
                {
                    mAudioOutputNumText[i].Text = (i + 1 + mCurAudioStartup).ToString();
                    Int32 value = mMainWindow.mAudioChannelStatus[i + mCurAudioStartup];

                    if (value != 0)
                        mAudioInputNumText[i].Text = (value).ToString();
                    else
                        mAudioInputNumText[i].Text = "_";
                }
            }
        }

        /// <summary>
        /// The input and output counterpart of SetUibyMaxPageChange. It uses 100 buttons per page,
        /// so 250 channels gives 3 pages with 50 buttons on the last. Outputs are rendered before
        /// inputs, and each is rendered only if its page count is nonzero.
        /// </summary>
        public void SetIOUiByMaxPageChange()
        {
            mInputMaxPage = 0;
            mInputMaxPageMod = 0;
            mCurInputPage = 1;
            mCurInputStartup = 1;
            mOutputMaxPage = 0;
            mOutputMaxPageMod = 0;
            mCurOutputPage = 1;
            mCurOutputStartup = 1;


            int nChannels = mMainWindow.mIO_Count;

            if (0 == nChannels)
            {
                mInputMaxPage = 0;
                mInputMaxPageMod = 0;
                mOutputMaxPage = 0;
                mOutputMaxPageMod = 0;
            }
            else
            {
                mInputMaxPage = (nChannels) / 100;
                mInputMaxPageMod = (nChannels) % 100;
                mOutputMaxPage = (nChannels) / 100;
                mOutputMaxPageMod = (nChannels) % 100;

                if (0 != mInputMaxPageMod)
                {
                    mInputMaxPage++;
                }

                if (0 != mOutputMaxPageMod)
                {
                    mOutputMaxPage++;
                }
            }

            if (0 != mOutputMaxPage)
            {
                mCurOutputPage = 1;
                mCurOutputStartup = 0;
                SetOutputUiByPageChange();
            }


            if (0 != mInputMaxPage)
            {
                mCurInputPage = 1;
                mCurInputStartup = 0;
                SetInputUiByPageChange();
            }
        }

        /// <summary>
        /// Relabels the input buttons for the current page and recolours each one through
        /// SetInputPortStatusUiAt. A partial last page hides the buttons beyond the remainder, and
        /// a full page shows them again.
        /// </summary>
        public void SetInputUiByPageChange()
        {
            mCurInputStartup = (mCurInputPage - 1) * 100;

            int nCount = 100 - mInputMaxPageMod;
            int nMaxPageMod = mInputMaxPageMod;
            bool bPass = false;
            

            // The hidden range starts at index nMaxPageMod. For 250 channels on page 3, buttons 50
            // to 99 are hidden and buttons 0 to 49 show 201 to 250.
            if (mInputMaxPage == mCurInputPage && 0 != mInputMaxPageMod)
            {
                for (int i = 0; i < nCount; i++)
                {
                    mInputButton[nMaxPageMod + i].Visibility = Visibility.Hidden;
                }

                for (int i = 0; i < mInputMaxPageMod; i++)
                {
                    mInputButton[i].Content = (i + 1 + mCurInputStartup).ToString();
                    SetInputPortStatusUiAt(i + mCurInputStartup);
                }

                bPass = true;
            }

            if (false == bPass)
            {
                for (int i = 0; i < nCount; i++)
                {
                    mInputButton[nMaxPageMod + i].Visibility = Visibility.Visible;
                }

                // Passes the absolute zero-based channel index. SetInputPortStatusUiAt converts it
                // back to a button slot on the current page.
                for (int i = 0; i < 100; i++)
                {
                    mInputButton[i].Content = (i + 1 + mCurInputStartup).ToString();
                    SetInputPortStatusUiAt(i + mCurInputStartup);
                }
            }
        }

        /// <summary>
        /// Same as SetInputUiByPageChange, using the output buttons, mOutputMaxPage and
        /// mOutputMaxPageMod.
        /// </summary>
        public void SetOutputUiByPageChange()
        {
            mCurOutputStartup = (mCurOutputPage - 1) * 100;

            int nCount = 100 - mOutputMaxPageMod;
            int nMaxPageMod = mOutputMaxPageMod;
            bool bPass = false;


            if (mOutputMaxPage == mCurOutputPage && 0 != mOutputMaxPageMod)
            {
                for (int i = 0; i < nCount; i++)
                {
                    mOutputButton[nMaxPageMod + i].Visibility = Visibility.Hidden;
                }

                for (int i = 0; i < mOutputMaxPageMod; i++)
                {
                    mOutputButton[i].Content = (i + 1 + mCurOutputStartup).ToString();
                    SetOutputPortStatusUiAt(i + mCurOutputStartup);
                }

                bPass = true;
            }

            if (false == bPass)
            {
                for (int i = 0; i < nCount; i++)
                {
                    mOutputButton[nMaxPageMod + i].Visibility = Visibility.Visible;
                }

                for (int i = 0; i < 100; i++)
                {
                    mOutputButton[i].Content = (i + 1 + mCurOutputStartup).ToString();
                    SetOutputPortStatusUiAt(i + mCurOutputStartup);
                }
            }
        }

        /// <summary>
        /// Colours one input button from mMainWindow.mInputPortStatus, given an absolute zero-based
        /// channel index. Channels that are not on the current page are ignored, so this can be
        /// called for any port whose status changes.
        /// </summary>
        public void SetInputPortStatusUiAt(int nInputIndex)
        {
            // Converts the channel index to a button slot. On page 2, index 130 becomes slot 30.
            Int32 nInputButtonIndex = nInputIndex - (mCurInputPage - 1)*100;
            Int32 nInputButtonCount = 100;

            // On a partial last page only the first MaxPageMod slots are in use. For example, with
            // a remainder of 20, slot 30 lies outside the range and nothing is painted.
            if (mCurInputPage == mInputMaxPage && 0 != mInputMaxPageMod)
            {
                nInputButtonCount = mInputMaxPageMod;
            }

            if (0 <= nInputButtonIndex && nInputButtonCount > nInputButtonIndex)
            {
                // Status codes 1, 2 and 3 select amber, green and red. Any other value falls back
                // to the none colour.
                switch (mMainWindow.mInputPortStatus[nInputIndex])
                {
                    case 1: //Amber
                        mInputButton[nInputButtonIndex].Background = mBrAmber;
                        break;
                    case 2: //Green
                        mInputButton[nInputButtonIndex].Background = mBrGreen;
                        break;
                    case 3: //Red
                        mInputButton[nInputButtonIndex].Background = mBrRed;
                        break;
                    default: //None
                        mInputButton[nInputButtonIndex].Background = mBrNone;
                        break;
                }
            }
        }

        /// <summary>
        /// The output counterpart of SetInputPortStatusUiAt. It checks the same bounds against the
        /// output paging fields and reads mMainWindow.mOutputPortStatus.
        /// </summary>
        public void SetOutputPortStatusUiAt(int nOutputIndex)
        {
            Int32 nOutputButtonIndex = nOutputIndex - (mCurOutputPage - 1)*100;
            Int32 nOutputButtonCount = 100;

            if (mCurOutputPage == mOutputMaxPage && 0 != mOutputMaxPageMod)
            {
                nOutputButtonCount = mOutputMaxPageMod;
            }

            if (0 <= nOutputButtonIndex && nOutputButtonCount > nOutputButtonIndex)
            {
                switch (mMainWindow.mOutputPortStatus[nOutputIndex])
                {
                    case 1: //Amber
                        mOutputButton[nOutputButtonIndex].Background = mBrAmber;
                        break;
                    case 2: //Green
                        mOutputButton[nOutputButtonIndex].Background = mBrGreen;
                        break;
                    case 3: //Red
                        mOutputButton[nOutputButtonIndex].Background = mBrRed;
                        break;
                    default: //None
                        mOutputButton[nOutputButtonIndex].Background = mBrNone;
                        break;
                }
            }
        }
    }
}
