/*
 * Drives a routing panel with two tabs: a 10×10 grid of map buttons that routes input channels to
 * output channels for video or audio, and a 30-row name editor for renaming those channels. The
 * channel count, live route arrays, channel names and port status all come from the hosting
 * MainWindow, and every change leaves through its Send methods. This control pages through that
 * data and paints it. Routes are either sent at once, or, when apply mode is on, staged in local
 * pending arrays that are seeded from the live routes on first touch and sent by the Apply button.
 * Each page change first computes a start offset and then repaints numbers, port colours, button
 * labels, names and route highlights in that order, so the offset and mode fields must be set
 * before any painter runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;




namespace CyroNex
{
    /// <summary>
    /// CreateWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CreateWindow : UserControl
    {
        /// <summary>
        /// Rows of the name editor, 30 per page, bound by XAML name in InitControls. The array
        /// index is the row on screen, not the channel; the channel number shown in each row
        /// changes with the page.
        /// </summary>
        public TextBlock[] mInputNumber_Edit = new TextBlock[30];
        public TextBlock[] mOutputNumber_Edit = new TextBlock[30];
        public TextBox[] mInputName_Edit = new TextBox[30];
        public TextBox[] mOutputName_Edit = new TextBox[30];
        public Grid[] mGridInput_Edit = new Grid[30];
        public Grid[] mGridOutput_Edit = new Grid[30];
        /// <summary>
        /// Working copies of the channel names used by the name editor. Rows read from these and
        /// LostFocus writes into them by absolute channel index (channel number − 1), so edits
        /// survive paging. They must already hold at least mIO_Count entries before the copy
        /// methods run.
        /// </summary>
        public string[] mStrVideoInputNamesTemp;
        public string[] mStrVideoOutputNamesTemp;
        public string[] mStrAudioInputNamesTemp;
        public string[] mStrAudioOutputNamesTemp;
        /// <summary>
        /// Medium shown on the map tab. The name editor keeps its own medium in
        /// mCurAvCheckLabelEdit, so each tab restores its own choice when it is selected again.
        /// </summary>
        public int mCurAvCheckMapping = 0;// [0]:Video, [1]:Audio
        public int mCurAvCheckLabelEdit = 0;// [0]:Video, [1]:Audio
        /// <summary>
        /// Page count and remainder for the name editor, which shows 30 channels per page. For
        /// example, 40 channels give 2 pages and a remainder of 10.
        /// </summary>
        public int mMaxPage_Edit = 0; //확인할 채널 수 기준 최대 Page
        public int mMaxPageMod_Edit = 0; //확인할 채널수 나눈 나머지(10이 기준)
        /// <summary>
        /// Page numbers are 1-based. The matching Startup fields hold the 0-based channel offset of
        /// the first row once a page change has computed them.
        /// </summary>
        public int mCurVideoInputPage_Edit = 1; //Video In Edit용 현재페이지
        public int mCurVideoOutputPage_Edit = 1; //Video Out Edit용 현재페이지
        public int mCurAudioInputPage_Edit = 1;
        public int mCurAudioOutputPage_Edit = 1;
        public int mCurVideoInputStartup_Edit = 1; //Video Input 첫번재 Index
        public int mCurVideoOutputStartup_Edit = 1; //Video Output 첫번재 Index
        public int mCurAudioInputStartup_Edit = 1; //Audio Input 첫번재 Index
        public int mCurAudioOutputStartup_Edit = 1; //Audio Output 첫번재 Index

        /// <summary>
        /// The same paging for the map grid, at 10 channels per page. Input and output keep
        /// separate pages per medium, so the two axes scroll independently.
        /// </summary>
        public int mCurVideoInputPage = 1; //현재페이지
        public int mCurVideoOutputPage = 1; //현재페이지
        public int mCurAudioInputPage = 1;
        public int mCurAudioOutputPage = 1;
        public int mCurVideoInputStartup = 1; //첫번재 Index
        public int mCurVideoOutputStartup = 1; //첫번재 Index
        public int mCurAudioInputStartup = 1; //첫번재 Index
        public int mCurAudioOutputStartup = 1; //첫번재 Index
        /// <summary>
        /// For example, 25 channels give mMaxPage 3 and mMaxPageMod 5.
        /// </summary>
        public int mMaxPage = 0; //확인할 채널 수 기준 최대 Page
        public int mMaxPageMod = 0; //확인할 채널수 나눈 나머지(10이 기준)
        /// <summary>
        /// When true, clicking an input row routes that input to every output instead of requesting
        /// channel info.
        /// </summary>
        public bool mbSetAllMode = false;

        /// <summary>
        /// With 1, map edits are staged in the pending arrays until Apply is pressed; with 0, each
        /// edit is sent immediately.
        /// </summary>
        public int mUseApply = 0; //1: Use, 0:Not Use
        /// <summary>
        /// Becomes true once that medium's pending array has been seeded from the live routes. It
        /// is cleared after Apply or when staging is discarded, so the next edit seeds the array
        /// again.
        /// </summary>
        public bool mApplyVideoFlag = false;
        public bool mApplyAudioFlag = false;

        /// <summary>
        /// Port buttons use None/Green/Amber/Red. Map button backgrounds mark live routes with
        /// Selected, and their borders mark staged routes with BorderLineSelected.
        /// </summary>
        public SolidColorBrush mBrNone;
        public SolidColorBrush mBrGreen;
        public SolidColorBrush mBrAmber;
        public SolidColorBrush mBrRed;
        public SolidColorBrush mBrSelected;
        public SolidColorBrush mBrNonSelected;
        public SolidColorBrush mBrBorderLineNone;
        public SolidColorBrush mBrBorderLineSelected;

        /// <summary>
        /// Staged routes, indexed by output number − 1. Each entry holds the 1-based input number,
        /// or 0 for no input. InitApplyStatusValue sizes these to mIO_Count.
        /// </summary>
        public int[] mVideoChannelApplyStatus;
        public int[] mAudioChannelApplyStatus;

        /// <summary>
        /// Press time shared by the four map paging buttons. A release more than one second after
        /// the press counts as a long click.
        /// </summary>
        private DateTime click_Started;
        /// <summary>
        /// Stays null until UserControl_Loaded. Almost every method that reads channel data
        /// dereferences it.
        /// </summary>
        public MainWindow mMainWindow;

        public PresetSaveWindow mPresetSaveWindow = new PresetSaveWindow();
        public VolumeInfoWindow mVolumeInfoWindow = new VolumeInfoWindow();

        /// <summary>
        /// Fixed on-screen controls of one map page: ten input and ten output buttons, each row
        /// with a number label and a name label.
        /// </summary>
        public Button[] mInputButton = new Button[10];
        public Button[] mOutputButton = new Button[10];

        /// <summary>
        /// The first index is the input column and the second is the output row, matching the XAML
        /// names MapButton{input}_{output}.
        /// </summary>
        public Button[,] mMapButton = new Button[10, 10];

        public TextBlock[] mInputNumber = new TextBlock[10];
        public TextBlock[] mInputName = new TextBlock[10];

        public TextBlock[] mOutputNumber = new TextBlock[10];
        public TextBlock[] mOutputName = new TextBlock[10];

        /// <summary>
        /// Set-all overlay for each input row, collapsed unless mbSetAllMode is on.
        /// </summary>
        public Rectangle[] mSetAllRectangle = new Rectangle[10];
        public TextBlock[] mSetAllText = new TextBlock[10];

        public CreateWindow()
        {
            // InitControls finds controls by name, so it has to run after InitializeComponent has
            // built the element tree.
            InitializeComponent();
            InitControls();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The hosting window is only reachable once the control is loaded. The apply toggle
            // and the Apply button are then brought in line with mUseApply.
            mMainWindow = Window.GetWindow(this) as MainWindow;
            SetApplyToggleButtonUiByApplyValue();
            SetApplyButtonUibyApplyValue();
        }

        /// <summary>
        /// Puts all paging and mode state back to its starting values, creates the brushes, and
        /// binds the named XAML controls into the arrays, attaching their handlers.
        /// </summary>
        public void InitControls()
        {
            mCurVideoInputPage_Edit = 1; //Video Input Edit용 현재페이지
            mCurVideoOutputPage_Edit = 1; //Video Output Edit용 현재페이지
            mCurAudioInputPage_Edit = 1; //Audio Input Edit 현재페이지
            mCurAudioOutputPage_Edit = 1; //Audio Output Edit 현재페이지
            mCurVideoInputStartup_Edit = 1; //첫번재 Video Input Index
            mCurVideoOutputStartup_Edit = 1; //첫번재 Video Output Index
            mCurAudioInputStartup_Edit = 1; //첫번재 Audio Input Index
            mCurAudioOutputStartup_Edit = 1; //첫번재 Audio Output Index
            mMaxPage_Edit = 0; //확인할 채널 수 기준 최대 Page
            mMaxPageMod_Edit = 0; //확인할 채널수 나눈 나머지(10이 기준)

            mCurVideoInputStartup = 1;
            mCurVideoOutputStartup = 1;
            mCurAudioInputStartup = 1;
            mCurAudioOutputStartup = 1;

            mCurAvCheckMapping = 0;
            mCurAvCheckLabelEdit = 0;

            mCurVideoInputPage = 1;
            mCurVideoOutputPage = 1;
            mCurAudioInputPage = 1;
            mCurAudioOutputPage = 1;

            mMaxPage = 0;
            mMaxPageMod = 0;

            mbSetAllMode = false;

            mApplyVideoFlag = false;
            mApplyAudioFlag = false;

            // The brushes must exist before the loops below, which paint with them.
            mBrNone = new SolidColorBrush(Color.FromArgb(255, 82, 82, 82));
            mBrGreen = new SolidColorBrush(Color.FromArgb(255, 56, 141, 78));
            mBrAmber = new SolidColorBrush(Color.FromArgb(255, 214, 160, 0));
            mBrRed = new SolidColorBrush(Color.FromArgb(255, 255, 99, 71));
            mBrSelected = new SolidColorBrush(Color.FromArgb(255, 0, 122, 204));
            mBrNonSelected = new SolidColorBrush(Color.FromArgb(255, 81, 92, 107));
            mBrBorderLineNone = new SolidColorBrush(Color.FromArgb(255, 30, 30, 30));
            mBrBorderLineSelected = new SolidColorBrush(Color.FromArgb(255, 235, 28, 36));

            String strTemp = "";
            String strLabel = "";

            for (int i = 0; i < 30; i++)
            {
                // 라벨 이여 입력 control
                strTemp = "Edit_InputNumber_";
                // Each control is looked up by name plus a 1-based suffix, for example
                // "Edit_InputNumber_" + "3" for row index 2. The cast and the Text assignment then
                // need that element to exist.
                strTemp += (i + 1).ToString();
                mInputNumber_Edit[i] = (TextBlock)this.FindName(strTemp);
                mInputNumber_Edit[i].Text = (i + 1).ToString();

                strTemp = "Edit_OutputNumber_";
                strTemp += (i + 1).ToString();
                mOutputNumber_Edit[i] = (TextBlock)this.FindName(strTemp);
                mOutputNumber_Edit[i].Text = (i + 1).ToString();

                strTemp = "Edit_InputNameTextBox";
                strTemp += (i + 1).ToString();
                mInputName_Edit[i] = (TextBox)this.FindName(strTemp);
                // Removing the handler before adding it keeps a single subscription even if
                // InitControls runs again.
                mInputName_Edit[i].LostFocus -= Edit_InputNameTextBox_LostFocus;
                mInputName_Edit[i].LostFocus += Edit_InputNameTextBox_LostFocus;

                strTemp = "Edit_OutputNameTextBox";
                strTemp += (i + 1).ToString();
                mOutputName_Edit[i] = (TextBox)this.FindName(strTemp);
                mOutputName_Edit[i].LostFocus -= Edit_OutputNameTextBox_LostFocus;
                mOutputName_Edit[i].LostFocus += Edit_OutputNameTextBox_LostFocus;

                strTemp = "Edit_InputGrid";
                strTemp += (i + 1).ToString();
                mGridInput_Edit[i] = (Grid)this.FindName(strTemp);

                strTemp = "Edit_OutputGrid";
                strTemp += (i + 1).ToString();
                mGridOutput_Edit[i] = (Grid)this.FindName(strTemp);
            }

            for (int i = 0; i < 10; i++)
            {
                strTemp = "InputButton";
                strTemp += (i + 1).ToString();
                mInputButton[i] = (Button)this.FindName(strTemp);
                mInputButton[i].Background = mBrNone;

                strTemp = "InputNumber";
                strTemp += (i + 1).ToString();
                mInputNumber[i] = (TextBlock)this.FindName(strTemp);
                mInputNumber[i].Text = (i + 1).ToString();

                strTemp = "InputName";
                strTemp += (i + 1).ToString();
                mInputName[i] = (TextBlock)this.FindName(strTemp);
                // A space, a newline and a space fill two lines, the same shape
                // Convert2Line14String gives longer names.
                mInputName[i].Text = " \n ";

                strTemp = "OutputButton";
                strTemp += (i + 1).ToString();
                mOutputButton[i] = (Button)this.FindName(strTemp);
                mOutputButton[i].Background = mBrNone;

                strTemp = "OutputNumber";
                strTemp += (i + 1).ToString();
                mOutputNumber[i] = (TextBlock)this.FindName(strTemp);
                mOutputNumber[i].Text = (i + 1).ToString();

                strTemp = "OutputName";
                strTemp += (i + 1).ToString();
                mOutputName[i] = (TextBlock)this.FindName(strTemp);
                mOutputName[i].Text = " \n ";

                strTemp = "SetAllRect";
                strTemp += (i + 1).ToString();
                mSetAllRectangle[i] = (Rectangle)this.FindName(strTemp);
                mSetAllRectangle[i].MouseUp -= SetAllRect_MouseUp;
                mSetAllRectangle[i].MouseUp += SetAllRect_MouseUp;
                mSetAllRectangle[i].Visibility = Visibility.Collapsed;

                strTemp = "SetAllText";
                strTemp += (i + 1).ToString();
                mSetAllText[i] = (TextBlock)this.FindName(strTemp);
                mSetAllText[i].Visibility = Visibility.Collapsed;

                for (int j = 0; j < 10; j++)
                {
                    // The button name is MapButton{j+1}_{i+1} and its label reads "{j+1} → {i+1}",
                    // so column j is the input and row i is the output. MapButton_Click parses
                    // this label, so the "number → number" format must be kept.
                    strTemp = "MapButton";
                    strTemp += (j + 1).ToString();
                    strTemp += "_";
                    strLabel = (j + 1).ToString();
                    strLabel += " → ";
                    strTemp += (i + 1).ToString();
                    mMapButton[j, i] = (Button)this.FindName(strTemp);
                    strLabel += (i + 1).ToString();
                    mMapButton[j, i].Content = strLabel;
                    mMapButton[j, i].Background = mBrNonSelected;
                    mMapButton[j, i].Click -= MapButton_Click;
                    mMapButton[j, i].Click += MapButton_Click;
                }
            }

            // The mode fields were zeroed above, so AvRadio_Checked sees no change of medium here
            // and does nothing that needs mMainWindow.
            mRadioVideo.IsChecked = true;
        }

        /// <summary>
        /// Must run after mMainWindow is set and mIO_Count is known. The reset methods loop up to
        /// mIO_Count, so these arrays have to be reallocated here whenever that count changes.
        /// </summary>
        public void InitApplyStatusValue()
        {
            int nIOChannel = mMainWindow.mIO_Count;
            mVideoChannelApplyStatus = new int[nIOChannel];
            mAudioChannelApplyStatus = new int[nIOChannel];
            ResetApplyStatusValue();
        }

        /// <summary>
        /// Clears staged video routes only; any audio staging is left intact.
        /// </summary>
        public void ResetApplyVideoStatusValue()
        {
            int nIOChannel = mMainWindow.mIO_Count;
            for (int i = 0; i < nIOChannel; i++)
            {
                mVideoChannelApplyStatus[i] = 0;
            }
        }

        /// <summary>
        /// The audio counterpart, which leaves video staging untouched.
        /// </summary>
        public void ResetApplyAudioStatusValue()
        {
            int nIOChannel = mMainWindow.mIO_Count;
            for (int i = 0; i < nIOChannel; i++)
            {
                mAudioChannelApplyStatus[i] = 0;
            }
        }

        /// <summary>
        /// Clears staged routes for both media. It does not touch the apply flags or the UI.
        /// </summary>
        public void ResetApplyStatusValue()
        {
            int nIOChannel = mMainWindow.mIO_Count;
            for (int i = 0; i < nIOChannel; i++)
            {
                mVideoChannelApplyStatus[i] = 0;
                mAudioChannelApplyStatus[i] = 0;
            }
        }

        /// <summary>
        /// Removes only the border highlights, which mark staged routes. Backgrounds that mark live
        /// routes are handled by ResetChannelStatusUi.
        /// </summary>
        public void ResetApplyChannelStatusUi()
        {
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    mMapButton[j, i].BorderBrush = mBrBorderLineNone;
                }
            }
        }

        /// <summary>
        /// Marks the staged routes of the visible page of the current medium with red borders.
        /// Borders are cleared first, so nothing from the previous page remains.
        /// </summary>
        public void SetApplyChannelStatusUi()
        {
            ResetApplyChannelStatusUi();

            int nIOStartIndex = 0;  // 0~
            int nPageStartIndex = 0; // 0~
            // The output offset selects which pending entries feed the ten rows. The input offset
            // selects which columns those entries can land in.
            if (0 == mCurAvCheckMapping)
            {
                nIOStartIndex = mCurVideoOutputStartup; //Video
                nPageStartIndex = mCurVideoInputStartup; //Video
            }
            else
            {
                nIOStartIndex = mCurAudioOutputStartup; //Audio
                nPageStartIndex = mCurAudioInputStartup; //Audio
            }

            //InputPage에 따른 MaxChannel Index
            int nPage = nPageStartIndex;
            // The visible inputs are offset+1 … offset+10. An entry is drawn only when offset <
            // value ≤ offset+10, so 0 (no input) and inputs on other pages are skipped.
            int nMaxChannelIndex = nPageStartIndex + 10;

            for (int i = 0; i < 10; i++)
            {
                if (0 == mCurAvCheckMapping)
                {
                    int nChannel = mVideoChannelApplyStatus[nIOStartIndex + i];
                    if (nPage < nChannel && nMaxChannelIndex >= nChannel)
                    {
                        // For example, with input offset 10 and a pending value of 15 on row i,
                        // the column is 15 − 10 − 1 = 4, which is the button labelled "15 → …".
                        int nButtonIndex = nChannel - nPage - 1;
                        mMapButton[nButtonIndex, i].BorderBrush = mBrBorderLineSelected;
                    }
                }
                else
                {
                    int nChannel = mAudioChannelApplyStatus[nIOStartIndex + i];
                    if (nPage < nChannel && nMaxChannelIndex >= nChannel)
                    {
                        int nButtonIndex = nChannel - nPage - 1;
                        mMapButton[nButtonIndex, i].BorderBrush = mBrBorderLineSelected;
                    }
                }
            }
        }

        /// <summary>
        /// Paints every map button with the neutral background before live routes are drawn again.
        /// </summary>
        public void ResetChannelStatusUi()
        {
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    mMapButton[j, i].Background = mBrNonSelected;
                }
            }
        }

        /// <summary>
        /// Same arithmetic as SetApplyChannelStatusUi, but it reads the live route arrays on the
        /// main window and marks matches through the background instead of the border.
        /// </summary>
        public void SetChannelStatusUi()
        {
            ResetChannelStatusUi();

            int nIOStartIndex = 0;  // 0~
            int nPageStartIndex = 0; // 0~
            if (0 == mCurAvCheckMapping)
            {
                nIOStartIndex = mCurVideoOutputStartup; //Video
                nPageStartIndex = mCurVideoInputStartup; //Video
            }
            else
            {
                nIOStartIndex = mCurAudioOutputStartup; //Audio
                nPageStartIndex = mCurAudioInputStartup; //Audio
            }

            //InputPage에 따른 MaxChannel Index
            int nPage = nPageStartIndex;
            int nMaxChannelIndex = nPageStartIndex + 10;

            for (int i = 0; i < 10; i++)
            {
                if (0 == mCurAvCheckMapping)
                {
                    // Live route of output (offset + i + 1): the number of the input feeding it,
                    // or 0.
                    int nChannel = mMainWindow.mVideoChannelStatus[nIOStartIndex + i];
                    if (nPage < nChannel && nMaxChannelIndex >= nChannel)
                    {
                        int nButtonIndex = nChannel - nPage - 1;
                        mMapButton[nButtonIndex, i].Background = mBrSelected;
                    }
                }
                else
                {
                    int nChannel = mMainWindow.mAudioChannelStatus[nIOStartIndex + i];
                    if (nPage < nChannel && nMaxChannelIndex >= nChannel)
                    {
                        int nButtonIndex = nChannel - nPage - 1;
                        mMapButton[nButtonIndex, i].Background = mBrSelected;
                    }
                }
            }
        }


        /// <summary>
        /// Inserts a line break after the seventh character of labels longer than seven, so "Camera
        /// Left" (11 characters) becomes "Camera " over "Left". Labels of seven or fewer characters
        /// pass through unchanged, and at most one break is added.
        /// </summary>
        public string Convert2Line14String(String strLabel)
        {
            string strConvert = strLabel;
            if (strConvert.Length > 7)
            {
                strConvert = strConvert.Insert(7, "\r\n");
            }
            return strConvert;
        }

        /// <summary>
        /// Copies the first mIO_Count live input names into the editor's working arrays for both
        /// media. Unsent edits held there are overwritten.
        /// </summary>
        public void SetInputNameUi_inNameEdit()
        {
            Array.Copy(mMainWindow.mStrVideoInputNames, mStrVideoInputNamesTemp, mMainWindow.mIO_Count);
            Array.Copy(mMainWindow.mStrAudioInputNames, mStrAudioInputNamesTemp, mMainWindow.mIO_Count);
        }

        /// <summary>
        /// Output counterpart of SetInputNameUi_inNameEdit, with the same length precondition.
        /// </summary>
        public void SetOutputNameUi_inNameEdit()
        {
            Array.Copy(mMainWindow.mStrVideoOutputNames, mStrVideoOutputNamesTemp, mMainWindow.mIO_Count);
            Array.Copy(mMainWindow.mStrAudioOutputNames, mStrAudioOutputNamesTemp, mMainWindow.mIO_Count);
        }

        /// <summary>
        /// Fills the ten input name labels from the main window's live names, not from the editor
        /// copies, starting at the current input offset of the medium shown.
        /// </summary>
        public void SetInputNamesUi()
        {
            int startIndex = 0;
            if (0 == mCurAvCheckMapping)
            {
                startIndex = mCurVideoInputStartup;
            }
            else
            {
                startIndex = mCurAudioInputStartup;
            }

            for (int i = 0; i < 10; i++)
            {
                if (0 == mCurAvCheckMapping)
                {
                    String strLabel = mMainWindow.mStrVideoInputNames[startIndex + i];
                    mInputName[i].Text = Convert2Line14String(strLabel);
                }
                else
                {
                    String strLabel = mMainWindow.mStrAudioInputNames[startIndex + i];
                    mInputName[i].Text = Convert2Line14String(strLabel);
                }
            }
        }

        /// <summary>
        /// Same as SetInputNamesUi for the output column, using the output offset.
        /// </summary>
        public void SetOutputNamesUi()
        {
            int startIndex = 0;
            if (0 == mCurAvCheckMapping)
            {
                startIndex = mCurVideoOutputStartup;
            }
            else
            {
                startIndex = mCurAudioOutputStartup;
            }

            for (int i = 0; i < 10; i++)
            {
                if (0 == mCurAvCheckMapping)
                {
                    String strLabel = mMainWindow.mStrVideoOutputNames[startIndex + i];
                    mOutputName[i].Text = Convert2Line14String(strLabel);
                }
                else
                {
                    String strLabel = mMainWindow.mStrAudioOutputNames[startIndex + i];
                    mOutputName[i].Text = Convert2Line14String(strLabel);
                }
            }
        }

        /// <summary>
        /// Takes an absolute 0-based input index and repaints its button only when that index falls
        /// on the current page. For example, with offset 10, index 13 paints button 3 and index 25
        /// is ignored.
        /// </summary>
        public void SetInputPortStatusUiAt(int nInputIndex)
        {
            int index = 0;

            if (0 == mCurAvCheckMapping)
            {
                index = nInputIndex - mCurVideoInputStartup;
            }
            else
            {
                index = nInputIndex - mCurAudioInputStartup;
            }

            if (0 <= index && 10 > index)
            {
                // Status codes: 1 is amber, 2 green, 3 red, and any other value neutral.
                if (1 == mMainWindow.mInputPortStatus[nInputIndex]) //하나라도 Warning이 발생하면
                {
                    mInputButton[index].Background = mBrAmber;
                }
                else if (2 == mMainWindow.mInputPortStatus[nInputIndex])
                {
                    mInputButton[index].Background = mBrGreen;
                }
                else if (3 == mMainWindow.mInputPortStatus[nInputIndex])
                {
                    mInputButton[index].Background = mBrRed;
                }
                else
                {
                    mInputButton[index].Background = mBrNone;
                }
            }
        }

        /// <summary>
        /// Output counterpart of SetInputPortStatusUiAt, with the same code-to-colour rule and page
        /// check.
        /// </summary>
        public void SetOutputPortStatusUiAt(int nOutputIndex)
        {
            int index = 0;

            if (0 == mCurAvCheckMapping)
            {
                index = nOutputIndex - mCurVideoOutputStartup;
            }
            else
            {
                index = nOutputIndex - mCurAudioOutputStartup;
            }

            if (0 <= index && 10 > index)
            {
                if (1 == mMainWindow.mOutputPortStatus[nOutputIndex]) //하나라도 Warning이 발생하면
                {
                    mOutputButton[index].Background = mBrAmber;
                }
                else if (2 == mMainWindow.mOutputPortStatus[nOutputIndex])
                {
                    mOutputButton[index].Background = mBrGreen;
                }
                else if (3 == mMainWindow.mOutputPortStatus[nOutputIndex])
                {
                    mOutputButton[index].Background = mBrRed;
                }
                else
                {
                    mOutputButton[index].Background = mBrNone;
                }
            }
        }

        /// <summary>
        /// The Apply button is hidden rather than collapsed, so its layout space is kept while
        /// apply mode is off.
        /// </summary>
        public void SetApplyButtonUibyApplyValue()
        {
            if (0 == mUseApply)
            {
                ApplyButton.Visibility = Visibility.Hidden;
            }
            else
            {
                ApplyButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Called on load so the toggle reflects the current mUseApply.
        /// </summary>
        public void SetApplyToggleButtonUiByApplyValue()
        {
            if (0 == mUseApply)
            {
                ApplySettingToggleButton.IsChecked = false;
            }
            else
            {
                ApplySettingToggleButton.IsChecked = true;
            }
        }

        /// <summary>
        /// Recomputes the editor's page count at 30 rows per page. For example, 40 channels give 40
        /// / 30 = 1 with a remainder of 10, which is raised to 2 pages. With 0 channels, the pages
        /// and offsets are left as they were and nothing is redrawn.
        /// </summary>
        public void SetUibyMaxPageChange_inEdit()
        {
            int nIOChannel = mMainWindow.mIO_Count;

            if (0 == nIOChannel)
            {
                mMaxPage_Edit = 0;
                mMaxPageMod_Edit = 0;
            }
            else
            {
                mMaxPage_Edit = nIOChannel / 30; //Page 수
                mMaxPageMod_Edit = nIOChannel % 30;
                if (0 != mMaxPageMod_Edit) //나머지가 발생되면 
                {
                    mMaxPage_Edit++;
                }
            }

            if (0 != mMaxPage_Edit)
            {
                mCurVideoInputPage_Edit = 1;//Input Edit용 현재페이지
                mCurVideoOutputPage_Edit = 1;//Output Edit용 현재페이지
                mCurAudioInputPage_Edit = 1;
                mCurAudioOutputPage_Edit = 1;
                // These offsets are recomputed from the page numbers by the redraw below. Only the
                // video editor is redrawn here; the audio editor draws when its radio is chosen.
                mCurVideoInputStartup_Edit = 0; //첫번재 Index
                mCurVideoOutputStartup_Edit = 0; //첫번재 Index
                mCurAudioInputStartup_Edit = 0;
                mCurAudioOutputStartup_Edit = 0;
                SetVideoNameEditUibyPageChange_inEdit();
            }
        }

        /// <summary>
        /// Recomputes the map page count at 10 channels per page. For example, 25 channels give 3
        /// pages with remainder 5. With 0 channels, page state and the grid are left untouched.
        /// </summary>
        public void SetUibyMaxPageChange()
        {
            int nIOChannel = mMainWindow.mIO_Count;

            if (0 == nIOChannel)
            {
                mMaxPage = 0;
                mMaxPageMod = 0;
            }
            else
            {
                mMaxPage = nIOChannel / 10;
                mMaxPageMod = nIOChannel % 10;
                if (0 != mMaxPageMod) //나머지가 발생되면
                {
                    mMaxPage++;
                }
            }

            if (0 != mMaxPage)
            {
                mCurVideoInputPage = 1;//Input 현재페이지
                mCurVideoOutputPage = 1;//Output 현재페이지
                mCurAudioInputPage = 1;//Audio Input Edit 현재페이지
                mCurAudioOutputPage = 1;//Audio Output Edit 현재페이지
                mCurVideoInputStartup = 0; //첫번재 Video Input Index
                mCurVideoOutputStartup = 0; //첫번재 Video Output Index
                mCurAudioInputStartup = 0; //첫번재 Audio Input Index
                mCurAudioOutputStartup = 0; //첫번재 Audio Output Index

                // Both media get their offsets recomputed so either one is ready when the radio
                // switches. Both paint the same shared grid, and the helper painters that read
                // mCurAvCheckMapping draw for the current medium.
                SetVideoMapUiByPageChange();
                SetAudioMapUiByPageChange();
            }
        }
        
        /// <summary>
        /// Lays out one page of the video name editor. Offset = (page − 1) × 30. On the last page
        /// with a remainder, rows from the remainder onward are collapsed and only the remainder
        /// rows are filled: with 40 channels, page 2 gives offset 30, rows 0–9 show 31–40 and rows
        /// 10–29 are hidden. On any other page those rows are shown again and all 30 are filled.
        /// Input and output are checked separately because their pages can differ.
        /// </summary>
        public void SetVideoNameEditUibyPageChange_inEdit()
        {
            mCurVideoInputStartup_Edit = (mCurVideoInputPage_Edit - 1) * 30;
            mCurVideoOutputStartup_Edit = (mCurVideoOutputPage_Edit - 1) * 30;
            // The rows after the first nRestScanCnt are the ones that disappear on a short last
            // page. When the remainder is 0 this span covers all 30 rows, and they are only ever
            // made visible.
            int nRestLabel = 30 - mMaxPageMod_Edit;
            int nRestScanCnt = mMaxPageMod_Edit;

            bool bissetinputlabel = false;
            bool bissetoutputlabel = false;

            if (mMaxPage_Edit == mCurVideoInputPage_Edit && 0 != mMaxPageMod_Edit)
            {
                for (int i = 0; i < nRestLabel; i++)
                {
                    mInputNumber_Edit[nRestScanCnt + i].Visibility = Visibility.Collapsed;
                    mInputName_Edit[nRestScanCnt + i].Visibility = Visibility.Collapsed;
                    mGridInput_Edit[nRestScanCnt + i].Visibility = Visibility.Collapsed;
                }

                for (int i = 0; i < mMaxPageMod_Edit; i++)
                {
                    mInputNumber_Edit[i].Text = (i + 1 + mCurVideoInputStartup_Edit).ToString();
                    // Names come from the working copy, so unsent edits are kept while paging.
                    mInputName_Edit[i].Text = mStrVideoInputNamesTemp[mCurVideoInputStartup_Edit + i];
                }
                bissetinputlabel = true;
            }

            if (mMaxPage_Edit == mCurVideoOutputPage_Edit && 0 != mMaxPageMod_Edit)
            {
                for (int i = 0; i < nRestLabel; i++)
                {
                    mOutputNumber_Edit[nRestScanCnt + i].Visibility = Visibility.Collapsed;
                    mOutputName_Edit[nRestScanCnt + i].Visibility = Visibility.Collapsed;
                    mGridOutput_Edit[nRestScanCnt + i].Visibility = Visibility.Collapsed;
                }

                for (int i = 0; i < mMaxPageMod_Edit; i++)
                {
                    mOutputNumber_Edit[i].Text = (i + 1 + mCurVideoOutputStartup_Edit).ToString();
                    mOutputName_Edit[i].Text = mStrVideoOutputNamesTemp[mCurVideoOutputStartup_Edit + i];
                }
                bissetoutputlabel = true;
            }

            if (false == bissetinputlabel)
            {
                for (int i = 0; i < nRestLabel; i++)
                {
                    mInputNumber_Edit[nRestScanCnt + i].Visibility = Visibility.Visible;
                    mInputName_Edit[nRestScanCnt + i].Visibility = Visibility.Visible;
                    mGridInput_Edit[nRestScanCnt + i].Visibility = Visibility.Visible;
                }

                for (int i = 0; i < 30; i++)
                {
                    mInputNumber_Edit[i].Text = (i + 1 + mCurVideoInputStartup_Edit).ToString();
                    mInputName_Edit[i].Text = mStrVideoInputNamesTemp[mCurVideoInputStartup_Edit + i];
                }
            }

            if (false == bissetoutputlabel)
            {
                for (int i = 0; i < nRestLabel; i++)
                {
                    mOutputNumber_Edit[nRestScanCnt + i].Visibility = Visibility.Visible;
                    mOutputName_Edit[nRestScanCnt + i].Visibility = Visibility.Visible;
                    mGridOutput_Edit[nRestScanCnt + i].Visibility = Visibility.Visible;
                }

                for (int i = 0; i < 30; i++)
                {
                    mOutputNumber_Edit[i].Text = (i + 1 + mCurVideoOutputStartup_Edit).ToString();
                    mOutputName_Edit[i].Text = mStrVideoOutputNamesTemp[mCurVideoOutputStartup_Edit + i];
                }
            }
        }

        /// <summary>
        /// Same layout as the video editor, using the audio pages and the audio working names.
        /// </summary>
        public void SetAudioNameEditUibyPageChange_inEdit()
        {
            mCurAudioInputStartup_Edit = (mCurAudioInputPage_Edit - 1) * 30;
            mCurAudioOutputStartup_Edit = (mCurAudioOutputPage_Edit - 1) * 30;
            int nRestLabel = 30 - mMaxPageMod_Edit;
            int nRestScanCnt = mMaxPageMod_Edit;

            bool bissetinputlabel = false;
            bool bissetoutputlabel = false;

            if (mMaxPage_Edit == mCurAudioInputPage_Edit && 0 != mMaxPageMod_Edit)
            {
                for (int i = 0; i < nRestLabel; i++)
                {
                    mInputNumber_Edit[nRestScanCnt + i].Visibility = Visibility.Collapsed;
                    mInputName_Edit[nRestScanCnt + i].Visibility = Visibility.Collapsed;
                    mGridInput_Edit[nRestScanCnt + i].Visibility = Visibility.Collapsed;
                }

                for (int i = 0; i < mMaxPageMod_Edit; i++)
                {
                    mInputNumber_Edit[i].Text = (i + 1 + mCurAudioInputStartup_Edit).ToString();
                    mInputName_Edit[i].Text = mStrAudioInputNamesTemp[mCurAudioInputStartup_Edit + i];
                }

                bissetinputlabel = true;
            }

            if (mMaxPage_Edit == mCurAudioOutputPage_Edit && 0 != mMaxPageMod_Edit)
            {
                for (int i = 0; i < nRestLabel; i++)
                {
                    mOutputNumber_Edit[nRestScanCnt + i].Visibility = Visibility.Collapsed;
                    mOutputName_Edit[nRestScanCnt + i].Visibility = Visibility.Collapsed;
                    mGridOutput_Edit[nRestScanCnt + i].Visibility = Visibility.Collapsed;
                }

                for (int i = 0; i < mMaxPageMod_Edit; i++)
                {
                    mOutputNumber_Edit[i].Text = (i + 1 + mCurAudioOutputStartup_Edit).ToString();
                    mOutputName_Edit[i].Text = mStrAudioOutputNamesTemp[mCurAudioOutputStartup_Edit + i];
                }

                bissetoutputlabel = true;
            }

            if (false == bissetinputlabel)
            {
                for (int i = 0; i < nRestLabel; i++)
                {
                    mInputNumber_Edit[nRestScanCnt + i].Visibility = Visibility.Visible;
                    mInputName_Edit[nRestScanCnt + i].Visibility = Visibility.Visible;
                    mGridInput_Edit[nRestScanCnt + i].Visibility = Visibility.Visible;
                }

                for (int i = 0; i < 30; i++)
                {
                    mInputNumber_Edit[i].Text = (i + 1 + mCurAudioInputStartup_Edit).ToString();
                    mInputName_Edit[i].Text = mStrAudioInputNamesTemp[mCurAudioInputStartup_Edit + i];
                }
            }

            if (false == bissetoutputlabel)
            {
                for (int i = 0; i < nRestLabel; i++)
                {
                    mOutputNumber_Edit[nRestScanCnt + i].Visibility = Visibility.Visible;
                    mOutputName_Edit[nRestScanCnt + i].Visibility = Visibility.Visible;
                    mGridOutput_Edit[nRestScanCnt + i].Visibility = Visibility.Visible;
                }

                for (int i = 0; i < 30; i++)
                {
                    mOutputNumber_Edit[i].Text = (i + 1 + mCurAudioOutputStartup_Edit).ToString();
                    mOutputName_Edit[i].Text = mStrAudioOutputNamesTemp[mCurAudioOutputStartup_Edit + i];
                }
            }

        }

        /// <summary>
        /// Relabels all 100 map buttons as "input → output" with absolute channel numbers, which
        /// MapButton_Click parses. For example, with input offset 10 and output offset 20, button
        /// [0,0] reads "11 → 21".
        /// </summary>
        public void SetMapNumUi()
        {
            int nInStartIndex = 0;  // 0~
            int nOutStartIndex = 0; // 0~
            if (0 == mCurAvCheckMapping)
            {
                nInStartIndex = mCurVideoInputStartup; //Video
                nOutStartIndex = mCurVideoOutputStartup; //Video
            }
            else
            {
                nInStartIndex = mCurAudioInputStartup; //Audio
                nOutStartIndex = mCurAudioOutputStartup; //Audio
            }

            String strLabel = "";
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    strLabel = (j + 1 + nInStartIndex).ToString();
                    strLabel += " → ";
                    strLabel += (i + 1 + nOutStartIndex).ToString();
                    mMapButton[j, i].Content = strLabel;
                }
            }
        }

        /// <summary>
        /// Lays out one map page for video. Offset = (page − 1) × 10, except on a last page with a
        /// remainder, where it moves back so the grid ends on the last channel. With 25 channels,
        /// page 3 gives 20 − (10 − 5) = 15, showing 16–25 and repeating 16–20 from page 2.
        /// </summary>
        public void SetVideoMapUiByPageChange()
        {
            mCurVideoInputStartup = (mCurVideoInputPage - 1) * 10;
            mCurVideoOutputStartup = (mCurVideoOutputPage - 1) * 10;

            if (mMaxPage == mCurVideoInputPage && 0 != mMaxPageMod)
            {
                mCurVideoInputStartup -= (10 - mMaxPageMod);
            }

            if (mMaxPage == mCurVideoOutputPage && 0 != mMaxPageMod)
            {
                mCurVideoOutputStartup -= (10 - mMaxPageMod);
            }

            for (int i = 0; i < 10; i++)
            {
                // Numbers and port colours are painted first. The painters below read the offsets
                // and the mode that have just been set.
                mInputNumber[i].Text = (i + 1 + mCurVideoInputStartup).ToString();
                mOutputNumber[i].Text = (i + 1 + mCurVideoOutputStartup).ToString();
                SetInputPortStatusUiAt(i + mCurVideoInputStartup);
                SetOutputPortStatusUiAt(i + mCurVideoOutputStartup);
            }

            SetMapNumUi();
            SetInputNamesUi();
            SetOutputNamesUi();
            // Live routes are drawn as backgrounds first. Staged routes are drawn as borders only
            // when apply mode is on and this medium already has seeded pending data.
            SetChannelStatusUi();

            //Apply 설정에 따라 
            if (1 == mUseApply)
            {
                if (mCurAvCheckMapping == 0)
                {
                    if (true == mApplyVideoFlag)
                    {
                        SetApplyChannelStatusUi();
                    }
                }
                else
                {
                    if (true == mApplyAudioFlag)
                    {
                        SetApplyChannelStatusUi();
                    }
                }
            }
        }

        /// <summary>
        /// Audio counterpart of SetVideoMapUiByPageChange, with the same last-page shift and
        /// painting order.
        /// </summary>
        public void SetAudioMapUiByPageChange()
        {
            mCurAudioInputStartup = (mCurAudioInputPage - 1) * 10;
            mCurAudioOutputStartup = (mCurAudioOutputPage - 1) * 10;

            if (mMaxPage == mCurAudioInputPage && 0 != mMaxPageMod)
            {
                mCurAudioInputStartup -= (10 - mMaxPageMod);
            }

            if (mMaxPage == mCurAudioOutputPage && 0 != mMaxPageMod)
            {
                mCurAudioOutputStartup -= (10 - mMaxPageMod);
            }

            for (int i = 0; i < 10; i++)
            {
                mInputNumber[i].Text = (i + 1 + mCurAudioInputStartup).ToString();
                mOutputNumber[i].Text = (i + 1 + mCurAudioOutputStartup).ToString();
                SetInputPortStatusUiAt(i + mCurAudioInputStartup);
                SetOutputPortStatusUiAt(i + mCurAudioOutputStartup);
            }

            SetMapNumUi();
            SetInputNamesUi();
            SetOutputNamesUi();
            SetChannelStatusUi();

            //Apply 설정에 따라 
            if (1 == mUseApply)
            {
                if (mCurAvCheckMapping == 0)
                {
                    if (true == mApplyVideoFlag)
                    {
                        SetApplyChannelStatusUi();
                    }
                }
                else
                {
                    if (true == mApplyAudioFlag)
                    {
                        SetApplyChannelStatusUi();
                    }
                }
            }
        }

        /// <summary>
        /// Tab 0 is the map; any other index is the name editor. Returning to the map discards
        /// staged routes and set-all mode when channels exist, and the shared radio is set to the
        /// medium each tab remembers. The name editor is redrawn for its own medium on entry.
        /// </summary>
        private void CreateTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nCurTabSel = this.CreateTab.SelectedIndex;
            if (nCurTabSel == 0)
            {
                if (null != mMainWindow)
                {
                    if (0 < mMainWindow.mIO_Count)
                    {
                        ResetUiSettingByReturn();
                    }
                }

                if (0 == this.mCurAvCheckMapping)
                {
                    // Setting the radio to the medium already recorded makes AvRadio_Checked see
                    // no change, so this only brings the radio buttons in line.
                    this.mRadioVideo.IsChecked = true;
                }
                else
                {
                    this.mRadioAudio.IsChecked = true;
                }
            }
            else
            {
                if (0 == this.mCurAvCheckLabelEdit)
                {
                    this.mRadioVideo.IsChecked = true;
                    SetVideoNameEditUibyPageChange_inEdit();
                }
                else
                {
                    this.mRadioAudio.IsChecked = true;
                    SetAudioNameEditUibyPageChange_inEdit();
                }
            }
        }
        
        private void AvRadio_Checked(object sender, RoutedEventArgs e)
        {
            // Either radio can raise this handler; mRadioVideo tells which medium is now chosen.
            // Work is done only when the medium really changes for the tab in front.
            if (true == mRadioVideo.IsChecked)
            {
                if (0 == this.CreateTab.SelectedIndex)
                {
                    if (1 == mCurAvCheckMapping)
                    {
                        // Staged routes and set-all belong to the old medium and are dropped
                        // before the switch. The mode must change before the redraw, because the
                        // port, name and route painters choose their arrays by mCurAvCheckMapping.
                        ResetUiSettingByReturn();
                        mCurAvCheckMapping = 0;
                        SetVideoMapUiByPageChange();
                    }
                }
                else
                {
                    if (1 == mCurAvCheckLabelEdit)
                    {
                        // The name editor switches without discarding anything, since edits live
                        // in separate working arrays for each medium.
                        mCurAvCheckLabelEdit = 0;
                        SetVideoNameEditUibyPageChange_inEdit();
                    }
                }
            }
            else
            {
                if (0 == this.CreateTab.SelectedIndex)
                {
                    if (0 == mCurAvCheckMapping)
                    {
                        // Same ordering as the video branch: discard first, then set the mode,
                        // then redraw.
                        ResetUiSettingByReturn();
                        mCurAvCheckMapping = 1;
                        SetAudioMapUiByPageChange();
                    }
                }
                else
                {
                    if (0 == mCurAvCheckLabelEdit)
                    {
                        mCurAvCheckLabelEdit = 1;
                        SetAudioNameEditUibyPageChange_inEdit();
                    }
                }
            }
        }

        /// <summary>
        /// Short click on input Prev steps back one page and wraps from page 1 to the last page. It
        /// only acts while the map tab is shown.
        /// </summary>
        private void InputPrevProc()
        {
            if (0 == this.CreateTab.SelectedIndex)
            {
                if (0 == mCurAvCheckMapping)
                {
                    if (1 < mCurVideoInputPage)
                    {
                        mCurVideoInputPage--;
                        SetVideoMapUiByPageChange();
                    }
                    else
                    {
                        mCurVideoInputPage = mMaxPage;
                        SetVideoMapUiByPageChange();
                    }
                }
                else
                {
                    if (1 < mCurAudioInputPage)
                    {
                        mCurAudioInputPage--;
                        SetAudioMapUiByPageChange();
                    }
                    else
                    {
                        mCurAudioInputPage = mMaxPage;
                        SetAudioMapUiByPageChange();
                    }
                }
            }
        }

        /// <summary>
        /// Short click on input Next steps forward and wraps from the last page back to page 1.
        /// </summary>
        private void InputNextProc()
        {
            if (0 == this.CreateTab.SelectedIndex)
            {
                if (0 == mCurAvCheckMapping)
                {
                    if (mMaxPage > this.mCurVideoInputPage)
                    {
                        this.mCurVideoInputPage++;
                        SetVideoMapUiByPageChange();
                    }
                    else
                    {
                        this.mCurVideoInputPage = 1;
                        SetVideoMapUiByPageChange();
                    }
                }
                else
                {
                    if (mMaxPage > this.mCurAudioInputPage)
                    {
                        this.mCurAudioInputPage++;
                        SetAudioMapUiByPageChange();
                    }
                    else
                    {
                        this.mCurAudioInputPage = 1;
                        SetAudioMapUiByPageChange();
                    }
                }
            }
        }

        /// <summary>
        /// Output counterpart of InputPrevProc, with the same wrap to the last page.
        /// </summary>
        private void OutputPrevProc()
        {
            if (0 == this.CreateTab.SelectedIndex)
            {
                if (0 == mCurAvCheckMapping)
                {
                    if (1 < mCurVideoOutputPage)
                    {
                        mCurVideoOutputPage--;
                        SetVideoMapUiByPageChange();
                    }
                    else
                    {
                        mCurVideoOutputPage = mMaxPage;
                        SetVideoMapUiByPageChange();
                    }
                }
                else
                {
                    if (1 < mCurAudioOutputPage)
                    {
                        mCurAudioOutputPage--;
                        SetAudioMapUiByPageChange();
                    }
                    else
                    {
                        mCurAudioOutputPage = mMaxPage;
                        SetAudioMapUiByPageChange();
                    }
                }
            }
        }

        /// <summary>
        /// Output counterpart of InputNextProc, with the same wrap to page 1.
        /// </summary>
        private void OutputNextProc()
        {
            if (0 == this.CreateTab.SelectedIndex)
            {
                if (0 == mCurAvCheckMapping)
                {
                    if (mMaxPage > this.mCurVideoOutputPage)
                    {
                        this.mCurVideoOutputPage++;
                        SetVideoMapUiByPageChange();
                    }
                    else
                    {
                        this.mCurVideoOutputPage = 1;
                        SetVideoMapUiByPageChange();
                    }
                }
                else
                {
                    if (mMaxPage > this.mCurAudioOutputPage)
                    {
                        this.mCurAudioOutputPage++;
                        SetAudioMapUiByPageChange();
                    }
                    else
                    {
                        this.mCurAudioOutputPage = 1;
                        SetAudioMapUiByPageChange();
                    }
                }
            }
        }

        /// <summary>
        /// Long click opens a modal page picker that receives the paging figures. A returned page
        /// of 0 means nothing was chosen, and the current page is kept.
        /// </summary>
        private void InputLongClickProc()
        {
            if (0 == this.CreateTab.SelectedIndex)
            {
                PageSelectWindow pageSelectWindow = new PageSelectWindow();
                pageSelectWindow.mMainWindow = this.mMainWindow;
                pageSelectWindow.mInputFlag = true;
                pageSelectWindow.mMaxPage = mMaxPage;
                pageSelectWindow.mMaxPageMod = mMaxPageMod;
                pageSelectWindow.InitListView();
                pageSelectWindow.ShowDialog();

                int selectedPage = pageSelectWindow.mSelectedPage;

                if (0 != selectedPage)
                {
                    if (0 == mCurAvCheckMapping)
                    {
                        mCurVideoInputPage = selectedPage;
                        SetVideoMapUiByPageChange();
                    }
                    else
                    {
                        mCurAudioInputPage = selectedPage;
                        SetAudioMapUiByPageChange();
                    }
                }
            }
        }

        /// <summary>
        /// Output counterpart of InputLongClickProc; mInputFlag false tells the picker it serves
        /// the output axis.
        /// </summary>
        private void OutputLongClickProc()
        {
            if (0 == this.CreateTab.SelectedIndex)
            {
                PageSelectWindow pageSelectWindow = new PageSelectWindow();
                pageSelectWindow.mMainWindow = this.mMainWindow;
                pageSelectWindow.mInputFlag = false;
                pageSelectWindow.mMaxPage = mMaxPage;
                pageSelectWindow.mMaxPageMod = mMaxPageMod;
                pageSelectWindow.InitListView();
                pageSelectWindow.ShowDialog();

                int selectedPage = pageSelectWindow.mSelectedPage;

                if (0 != selectedPage)
                {
                    if (0 == mCurAvCheckMapping)
                    {
                        mCurVideoOutputPage = selectedPage;
                        SetVideoMapUiByPageChange();
                    }
                    else
                    {
                        mCurAudioOutputPage = selectedPage;
                        SetAudioMapUiByPageChange();
                    }
                }
            }
        }

        private void InputPrev_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The press time is kept in one shared field, so the matching MouseUp compares against
            // the most recent press on any of the four buttons.
            click_Started = DateTime.Now;
        }

        private void InputPrev_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A press held longer than one second opens the page picker; a shorter one steps a
            // single page.
            if ((DateTime.Now - click_Started).TotalSeconds > 1)
            {
                InputLongClickProc();
            }
            else
            {
                InputPrevProc();
            }
        }

        private void InputNext_MouseDown(object sender, MouseButtonEventArgs e)
        {
            click_Started = DateTime.Now;
        }

        private void InputNext_MouseUp(object sender, MouseButtonEventArgs e)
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

        private void OutputPrev_MouseDown(object sender, MouseButtonEventArgs e)
        {
            click_Started = DateTime.Now;
        }

        private void OutputPrev_MouseUp(object sender, MouseButtonEventArgs e)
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

        private void OutputNext_MouseDown(object sender, MouseButtonEventArgs e)
        {
            click_Started = DateTime.Now;
        }

        private void OutputNext_MouseUp(object sender, MouseButtonEventArgs e)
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

        private void MapButton_Click(object sender, RoutedEventArgs e)
        {
            // Toggles one route. The label "3 → 7" becomes input 3 and output 7 after spaces are
            // stripped and the text is split on the arrow. Route arrays are indexed by output − 1.
            string[] strMapText = (sender as Button).Content.ToString().Replace(" ", "").Split('→');
            int nInput = int.Parse(strMapText[0]);
            int nOutput = int.Parse(strMapText[1]);

            int nSaveChannel = nInput;

            if (0 == mCurAvCheckMapping)
            {
                // Clicking the input that is already live on that output sends 0, which clears the
                // route.
                if (nInput == mMainWindow.mVideoChannelStatus[nOutput - 1])
                {
                    nInput = 0;
                }
            }
            else
            {
                if (nInput == mMainWindow.mAudioChannelStatus[nOutput - 1])
                {
                    nInput = 0;
                }
            }

            // In direct mode the single change is sent at once.
            if (0 == mUseApply)
            {
                if (0 == mCurAvCheckMapping)
                {
                    mMainWindow.SendVideoSingleMapping(nInput, nOutput);
                }
                else
                {
                    mMainWindow.SendAudioSingleMapping(nInput, nOutput);
                }
            }
            else
            {
                // In apply mode, the first staged edit for this medium copies the live routes, so
                // outputs left unchanged keep their current input when the staging is applied.
                int nIOChannel = mMainWindow.mIO_Count;
                if (0 == mCurAvCheckMapping)
                {
                    if (true != mApplyVideoFlag)
                    {
                        Array.Copy(mMainWindow.mVideoChannelStatus, mVideoChannelApplyStatus, nIOChannel);
                        mApplyVideoFlag = true;
                    }
                }
                else
                {
                    if (true != mApplyAudioFlag)
                    {
                        Array.Copy(mMainWindow.mAudioChannelStatus, mAudioChannelApplyStatus, nIOChannel);
                        mApplyAudioFlag = true;
                    }
                }

                if (0 == mCurAvCheckMapping)
                {
                    // The toggle compares against the staged value, not the live one. For example,
                    // with live input 3 and staged input 5 on output 7, clicking "3 → 7" stages 3
                    // and clicking "5 → 7" stages 0.
                    if (nSaveChannel == mVideoChannelApplyStatus[nOutput - 1])
                    {
                        nSaveChannel = 0;
                    }
                    mVideoChannelApplyStatus[nOutput - 1] = nSaveChannel;
                }
                else
                {
                    if (nSaveChannel == mAudioChannelApplyStatus[nOutput - 1])
                    {
                        nSaveChannel = 0;
                    }
                    mAudioChannelApplyStatus[nOutput - 1] = nSaveChannel;
                }

                // Only the borders are redrawn; backgrounds still show the live routes.
                SetApplyChannelStatusUi();
            }
        }

        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            // Sends the staged routes of the current medium only if something was staged, then
            // clears that medium's staging and borders. Staging of the other medium remains.
            if (0 == mCurAvCheckMapping)
            {
                if (true == mApplyVideoFlag)
                {
                    mMainWindow.SendVideoMappingApply();
                    ResetApplyVideoStatusValue();
                    ResetApplyChannelStatusUi();
                    mApplyVideoFlag = false;
                }
            }
            else
            {
                if (true == mApplyAudioFlag)
                {
                    mMainWindow.SendAudioMappingApply();
                    ResetApplyAudioStatusValue();
                    ResetApplyChannelStatusUi();
                    mApplyAudioFlag = false;
                }
            }

            // Set-all mode is left whether or not anything was sent.
            if (true == mbSetAllMode)
            {
                mbSetAllMode = false;
                ChangeSetAllStatusUi();
            }
        }

        private void ApplySettingToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // The toggle writes mUseApply. Turning it off discards staged routes for both media.
            // The setting is then persisted through SaveApplyConfig.
            if (true == ApplySettingToggleButton.IsChecked)
            {
                mUseApply = 1;
            }
            else
            {
                mUseApply = 0;
            }

            if (0 == mUseApply)
            {
                ResetApplyStatusValue();
                ResetApplyChannelStatusUi();
                mApplyAudioFlag = false;
                mApplyVideoFlag = false;
            }

            SetApplyButtonUibyApplyValue();
            mMainWindow.SaveApplyConfig();
        }

        private void ClearAllButton_Click(object sender, RoutedEventArgs e)
        {
            // In direct mode the clear is sent at once and set-all mode is left.
            if (0 == mUseApply)
            {
                if (0 == mCurAvCheckMapping)
                {
                    mMainWindow.SendVideoMappingClearAll();
                }
                else
                {
                    mMainWindow.SendAudioMappingClearAll();
                }
                mbSetAllMode = false;
                ChangeSetAllStatusUi();
            }
            else
            {
                // In apply mode, the staging is seeded first and then every output is zeroed (0
                // means no input), so no borders remain. Set-all mode stays as it was.
                int nIOChannel = mMainWindow.mIO_Count;
                if (0 == mCurAvCheckMapping)
                {
                    if (true != mApplyVideoFlag)
                    {
                        Array.Copy(mMainWindow.mVideoChannelStatus, mVideoChannelApplyStatus, nIOChannel);
                        mApplyVideoFlag = true;
                    }
                }
                else
                {
                    if (true != mApplyAudioFlag)
                    {
                        Array.Copy(mMainWindow.mAudioChannelStatus, mAudioChannelApplyStatus, nIOChannel);
                        mApplyAudioFlag = true;
                    }
                }

                if (0 == mCurAvCheckMapping)
                {
                    for (int i = 0; i < nIOChannel; i++)
                    {
                        mVideoChannelApplyStatus[i] = 0;
                    }
                }
                else
                {
                    for (int i = 0; i < nIOChannel; i++)
                    {
                        mAudioChannelApplyStatus[i] = 0;
                    }
                }
                SetApplyChannelStatusUi();
            }
        }

        private void OnetoOneButton_Click(object sender, RoutedEventArgs e)
        {
            // One-to-one routing: output n gets input n. In apply mode, seeding sets the flag, and
            // the copied values are then overwritten with 1, 2, 3 … up to mIO_Count.
            if (0 == mUseApply)
            {
                if (0 == mCurAvCheckMapping)
                {
                    mMainWindow.SendVideoMappingOneToOne();
                }
                else
                {
                    mMainWindow.SendAudioMappingOneToOne();
                }
            }
            else
            {
                int nIOChannel = mMainWindow.mIO_Count;
                if (0 == mCurAvCheckMapping)
                {
                    if (true != mApplyVideoFlag)
                    {
                        Array.Copy(mMainWindow.mVideoChannelStatus, mVideoChannelApplyStatus, nIOChannel);
                        mApplyVideoFlag = true;
                    }
                }
                else
                {
                    if (true != mApplyAudioFlag)
                    {
                        Array.Copy(mMainWindow.mAudioChannelStatus, mAudioChannelApplyStatus, nIOChannel);
                        mApplyAudioFlag = true;
                    }
                }

                if (0 == mCurAvCheckMapping)
                {
                    for (int i = 0; i < nIOChannel; i++)
                    {
                        mVideoChannelApplyStatus[i] = i + 1;
                    }
                }
                else
                {
                    for (int i = 0; i < nIOChannel; i++)
                    {
                        mAudioChannelApplyStatus[i] = i + 1;
                    }
                }
                SetApplyChannelStatusUi();
            }
        }

        public void InputButtonClickBySetAllMode(int nInput)
        {
            // Routes nInput to every output. Direct mode sends one request; apply mode fills the
            // staging, so 4 channels and input 2 give [2, 2, 2, 2]. Set-all mode stays on
            // afterwards.
            if (0 == mUseApply)
            {
                if (0 == mCurAvCheckMapping)
                {
                    mMainWindow.SendVideoMappingSetAll(nInput);
                }
                else
                {
                    mMainWindow.SendAudioMappingSetAll(nInput);
                }
            }
            else
            {
                int nIOChannel = mMainWindow.mIO_Count;
                if (0 == mCurAvCheckMapping)
                {
                    if (true != mApplyVideoFlag)
                    {
                        Array.Copy(mMainWindow.mVideoChannelStatus, mVideoChannelApplyStatus, nIOChannel);
                        mApplyVideoFlag = true;
                    }
                }
                else
                {
                    if (true != mApplyAudioFlag)
                    {
                        Array.Copy(mMainWindow.mAudioChannelStatus, mAudioChannelApplyStatus, nIOChannel);
                        mApplyAudioFlag = true;
                    }
                }

                if (0 == mCurAvCheckMapping)
                {
                    for (int i = 0; i < nIOChannel; i++)
                    {
                        mVideoChannelApplyStatus[i] = nInput;
                    }
                }
                else
                {
                    for (int i = 0; i < nIOChannel; i++)
                    {
                        mAudioChannelApplyStatus[i] = nInput;
                    }
                }
                SetApplyChannelStatusUi();
            }
        }

        private void SetAllRect_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The row index comes from the name suffix, so "SetAllRect4" gives 3. The absolute
            // input is read from that row's number label, so it follows paging.
            int num = int.Parse((sender as Rectangle).Name.Replace("SetAllRect", "")) - 1;
            int label = int.Parse(mInputNumber[num].Text);

            if (true == mbSetAllMode)
            {
                InputButtonClickBySetAllMode(label);
            }
        }

        private void InputButton_Click(object sender, RoutedEventArgs e)
        {
            // The row comes from the name suffix and the channel from that row's number label.
            // Outside set-all mode, a video input requests channel info (true marks an input); an
            // audio input does nothing.
            int num = int.Parse((sender as Button).Name.Replace("InputButton", "")) - 1;
            int label = int.Parse(mInputNumber[num].Text);

            if (true == mbSetAllMode)
            {
                InputButtonClickBySetAllMode(label);
            }
            else
            {
                if (0 == mCurAvCheckMapping)
                {
                    mMainWindow.SendVideoChannelInfoReq(true, label);
                }
            }
        }

        private void OutputButton_Click(object sender, RoutedEventArgs e)
        {
            // A video output requests channel info with false marking an output. An audio output
            // opens a modal volume window for the absolute output number, with a new window
            // instance each time.
            int num = int.Parse((sender as Button).Name.Replace("OutputButton", "")) - 1;
            int label = int.Parse(mOutputNumber[num].Text);
            if (0 == mCurAvCheckMapping)
            {
                mMainWindow.SendVideoChannelInfoReq(false, label);
            }
            else
            {
                mVolumeInfoWindow = new VolumeInfoWindow();
                mVolumeInfoWindow.mMainWindow = mMainWindow;
                mVolumeInfoWindow.mOutputNumber = label;
                mVolumeInfoWindow.ShowDialog();
            }
        }

        private void SetAllButton_Click(object sender, RoutedEventArgs e)
        {
            // Flips set-all mode and repaints its overlay.
            if (true == mbSetAllMode)
            {
                mbSetAllMode = false;
                ChangeSetAllStatusUi();
            }
            else
            {
                mbSetAllMode = true;
                ChangeSetAllStatusUi();
            }
        }

        /// <summary>
        /// The overlay takes the place of the input names: names are hidden but keep their space
        /// while the rectangles and texts show. Turning it off collapses the overlay and shows the
        /// names again.
        /// </summary>
        public void ChangeSetAllStatusUi()
        {
            if (true == mbSetAllMode)
            {
                SetAllButton.Background = mBrSelected;
                for (int i = 0; i < 10; i++)
                {
                    mSetAllRectangle[i].Visibility = Visibility.Visible;
                    mSetAllText[i].Visibility = Visibility.Visible;
                    mInputName[i].Visibility = Visibility.Hidden;
                }
            }
            else
            {
                SetAllButton.Background = mBrNone;
                for (int i = 0; i < 10; i++)
                {
                    mSetAllRectangle[i].Visibility = Visibility.Collapsed;
                    mSetAllText[i].Visibility = Visibility.Collapsed;
                    mInputName[i].Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Drops staged routes for both media when apply mode is on and leaves set-all mode. It
        /// runs when the medium changes or the map tab is shown again.
        /// </summary>
        public void ResetUiSettingByReturn()
        {
            if (1 == mUseApply)
            {
                ResetApplyStatusValue();
                ResetApplyChannelStatusUi();
                mApplyAudioFlag = false;
                mApplyVideoFlag = false;
            }

            if (true == mbSetAllMode)
            {
                mbSetAllMode = false;
                ChangeSetAllStatusUi();
            }
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Requests the preset names with packet id 301 for video or 302 for audio before the
            // modal dialog opens. If the dialog returns true, the chosen name is sent first and
            // then the channel save for that slot. Any other result sends nothing further.
            mPresetSaveWindow = new PresetSaveWindow();
            mPresetSaveWindow.mMainWindow = this.mMainWindow;

            if (0 == mCurAvCheckMapping)
            {
                mMainWindow.mPacketID = 301;
                mMainWindow.SendAllVideoPresetNameReq();
            }
            else
            {
                mMainWindow.mPacketID = 302;
                mMainWindow.SendAllAudioPresetNameReq();
            }

            if (true == mPresetSaveWindow.ShowDialog())
            {
                int selectedNumber = mPresetSaveWindow.mSelectedNum;
                string selectedName = mPresetSaveWindow.mSelectedName;
                if (0 == mCurAvCheckMapping)
                {
                    mMainWindow.SendVideoPresetNameAtReq(selectedNumber, selectedName);
                    // Blocks the UI thread for 200 ms between the name request and the
                    // channel-edit request.
                    System.Threading.Thread.Sleep(200);
                    mMainWindow.SendVideoPresetChannelEditAt(selectedNumber);
                }
                else
                {
                    mMainWindow.SendAudioPresetNameAtReq(selectedNumber, selectedName);
                    System.Threading.Thread.Sleep(200);
                    mMainWindow.SendAudioPresetChannelEditAt(selectedNumber);
                }
            }
        }

        private void Edit_InputPrev_Click(object sender, RoutedEventArgs e)
        {
            // Editor paging does not wrap; it stops at page 1 here and at mMaxPage_Edit in the
            // Next handlers.
            if (0 == mCurAvCheckLabelEdit)
            {
                if (1 < mCurVideoInputPage_Edit)
                {
                    mCurVideoInputPage_Edit--;
                    SetVideoNameEditUibyPageChange_inEdit();
                }
            }
            else
            {
                if (1 < mCurAudioInputPage_Edit)
                {
                    mCurAudioInputPage_Edit--;
                    SetAudioNameEditUibyPageChange_inEdit();
                }
            }
        }

        /// <summary>
        /// Steps the editor's input page forward for the medium chosen in the name tab, up to
        /// mMaxPage_Edit.
        /// </summary>
        private void Edit_InputNext_Click(object sender, RoutedEventArgs e)
        {
            if (0 == mCurAvCheckLabelEdit)
            {
                if (mMaxPage_Edit > this.mCurVideoInputPage_Edit)
                {
                    this.mCurVideoInputPage_Edit++;
                    SetVideoNameEditUibyPageChange_inEdit();
                }
            }
            else
            {
                if (mMaxPage_Edit > this.mCurAudioInputPage_Edit)
                {
                    this.mCurAudioInputPage_Edit++;
                    SetAudioNameEditUibyPageChange_inEdit();
                }
            }
        }

        /// <summary>
        /// Steps the editor's output page back, stopping at page 1.
        /// </summary>
        private void Edit_OutputPrev_Click(object sender, RoutedEventArgs e)
        {
            if (0 == mCurAvCheckLabelEdit)
            {
                if (1 < mCurVideoOutputPage_Edit)
                {
                    mCurVideoOutputPage_Edit--;
                    SetVideoNameEditUibyPageChange_inEdit();
                }
            }
            else
            {
                if (1 < mCurAudioOutputPage_Edit)
                {
                    mCurAudioOutputPage_Edit--;
                    SetAudioNameEditUibyPageChange_inEdit();
                }
            }
        }

        /// <summary>
        /// Steps the editor's output page forward, stopping at mMaxPage_Edit.
        /// </summary>
        private void Edit_OutputNext_Click(object sender, RoutedEventArgs e)
        {
            if (0 == mCurAvCheckLabelEdit)
            {
                if (mMaxPage_Edit > this.mCurVideoOutputPage_Edit)
                {
                    this.mCurVideoOutputPage_Edit++;
                    SetVideoNameEditUibyPageChange_inEdit();
                }
            }
            else
            {
                if (mMaxPage_Edit > mCurAudioOutputPage_Edit)
                {
                    mCurAudioOutputPage_Edit++;
                    SetAudioNameEditUibyPageChange_inEdit();
                }
            }
        }

        private void InputNameEditApply_Click(object sender, RoutedEventArgs e)
        {
            // Sends the input names for the medium chosen in the name tab, not the one on the map
            // tab.
            if (0 == mCurAvCheckLabelEdit)
            {
                mMainWindow.SendAllVideoInputNameEdit();
            }
            else
            {
                mMainWindow.SendAllAudioInputNameEdit();
            }
        }

        private void OutputNameEditApply_Click(object sender, RoutedEventArgs e)
        {
            // Sends the output names for the medium chosen in the name tab.
            if (0 == mCurAvCheckLabelEdit)
            {
                mMainWindow.SendAllVideoOutputNameEdit();
            }
            else
            {
                mMainWindow.SendAllAudioOutputNameEdit();
            }
        }

        private void Edit_InputNameTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox nameTextBox = sender as TextBox;
            // The row comes from the name suffix, so "Edit_InputNameTextBox12" gives 11. The
            // channel comes from that row's number label: on page 2, row 11 shows 42, so the text
            // goes into index 41 of the working array for the editor's medium.
            int num = int.Parse(nameTextBox.Name.Replace("Edit_InputNameTextBox", "")) - 1;
            int label = int.Parse(this.mInputNumber_Edit[num].Text);

            if (0 == this.mCurAvCheckLabelEdit)
            {
                mStrVideoInputNamesTemp[label - 1] = nameTextBox.Text;
            }
            else
            {
                mStrAudioInputNamesTemp[label - 1] = nameTextBox.Text;
            }
        }

        private void Edit_OutputNameTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox nameTextBox = sender as TextBox;
            // Same mapping as the input handler, writing into the output working arrays.
            int num = int.Parse(nameTextBox.Name.Replace("Edit_OutputNameTextBox", "")) - 1;
            int label = int.Parse(mOutputNumber_Edit[num].Text);

            if (0 == this.mCurAvCheckLabelEdit)
            {
                mStrVideoOutputNamesTemp[label - 1] = nameTextBox.Text;
            }
            else
            {
                mStrAudioOutputNamesTemp[label - 1] = nameTextBox.Text;
            }
        }
    }
}
