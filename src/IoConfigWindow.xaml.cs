/*
 * Runs a WPF panel with three paged grids of outputs: scaler-output timing assignment and
 * per-output function settings (50 slots per page each), and audio volume sliders (30 slots per
 * page). The constructor calls InitControls, which looks up the numbered XAML controls by name
 * into slot arrays. The hosting MainWindow is captured on Loaded; it supplies the output count
 * (mIO_Count), the current status and volume arrays, and the Send* methods that click handlers
 * call. For the scaler and output-config grids, the *UiByMaxPageChange methods must run once the
 * output count is known, because they allocate the per-output arrays that the click handlers index
 * and compute the page counts. The *UiByPageChange methods then repaint the slots for the current
 * page, where slot i on page p shows output (p-1)*N+i+1. Selections are stored per output number
 * rather than per slot, so they persist across page changes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CyroNex
{
    /// <summary>
    /// IoConfigWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class IoConfigWindow : UserControl
    {
        /// <summary>
        /// Set in UserControl_Loaded and null until then. Every mIO_Count read, status copy and
        /// Send* call goes through it, so none of those may run before Loaded.
        /// </summary>
        public MainWindow mMainWindow;

        // Scaler Timing
        public int mScalerOutMaxPage;
        /// <summary>
        /// mScalerOutMaxPage is the number of 50-slot pages, rounded up. This field is the number
        /// of outputs on the last, partial page, and 0 when the last page is full. For example, 120
        /// outputs give 3 pages with 20 on the last.
        /// </summary>
        public int mScalerOutMaxPageMod;
        /// <summary>
        /// 1-based current page. The Prev and Next handlers wrap it between 1 and
        /// mScalerOutMaxPage.
        /// </summary>
        public int mCurScalerOutPage;
        /// <summary>
        /// 0-based index of the first output shown on the current page, recomputed as (page-1)*50
        /// on every repaint.
        /// </summary>
        public int mCurScalerOutStartup;
        /// <summary>
        /// One entry per output, holding a 1-based index into mOutputScalerTimingList. 0 means no
        /// timing and is shown as "-".
        /// </summary>
        public int[] mOutputScalerTiming;
        /// <summary>
        /// Timing names used for the list view rows and for the slot name texts. They must be
        /// assigned before SetTimingListViewUi, and before any repaint that meets a nonzero entry
        /// in mOutputScalerTiming.
        /// </summary>
        public string[] mOutputScalerTimingList;
        /// <summary>
        /// 0-based row of TimingListView that is passed to SendOutputScalerTimingSet. It is -1
        /// until the first selection and keeps the last row when the selection is cleared.
        /// </summary>
        public int mSelectedTimingIndex;
        /// <summary>
        /// Row object bound to TimingListView. Num is the 1-based position and Timing is the
        /// matching entry of mOutputScalerTimingList.
        /// </summary>
        public class TimingListItem
        {
            public int Num { get; set; }
            public string Timing { get; set; }
        }
        public TimingListItem[] mTimingListItems;
        /// <summary>
        /// Slot arrays filled in InitControls from controls named ScalerOut_ChannelButton1..50 and
        /// so on. Slot i shows output mCurScalerOutStartup+i+1.
        /// </summary>
        public Button[] mScalerOutChannelButton = new Button[50];
        public TextBlock[] mScalerOutChannelNumText = new TextBlock[50];
        public TextBlock[] mScalerOutChannelNameText = new TextBlock[50];
        /// <summary>
        /// Kept in step with the number of 1 entries in mSelectedScalerOutChannel by the toggle,
        /// Set All and reset paths. ScalerOut_EnterButton_Click requires it to be at least 1.
        /// </summary>
        public int mSelectedScalerOutChannelCount;
        /// <summary>
        /// Selection flag per output (1 selected, 0 not), indexed by output number minus one and
        /// sized to mIO_Count in ScalerOutChannelUiByMaxPageChange.
        /// </summary>
        public int[] mSelectedScalerOutChannel;

        //Output Config
        public int mOutputConfigMaxPage;
        /// <summary>
        /// Same paging scheme as the scaler grid: mOutputConfigMaxPage is the rounded-up number of
        /// 50-slot pages, and this is the count on the last partial page, 0 when that page is full.
        /// </summary>
        public int mOutputConfigMaxPageMod;
        public int mCurOutputConfigPage;
        public int mCurOutputConfigStartup;
        public Button[] mOutputConfigButton = new Button[50];
        public TextBlock[] mOutputConfigNumText = new TextBlock[50];
        public TextBlock[] mOutputConfigNameText = new TextBlock[50];
        /// <summary>
        /// Per-output selection flag (1 or 0) for the output-config grid, indexed by output number
        /// minus one and allocated in OutputConfigUiByMaxPageChange.
        /// </summary>
        public int[] mSelectedOutputConfig;
        public int mSelectedOutputConfigCount;

        /// <summary>
        /// Values match the switch cases in SetOutputConfigColor, GetOutputConfigString and
        /// OutputConfigUiByDataReq. mSelectedFunctionGroup holds one of them, or -1 before any
        /// function button is clicked.
        /// </summary>
        public enum FunctionGroup
        {
            HdmiAudio = 0,
            HdmiMode,
            PowerSave,
            VideoMute,
            TestPattern,
        }
        /// <summary>
        /// Option chosen within the current group, taken from FunctionButton. It is -1 until a
        /// function button is clicked, which makes OutputConfig_EnterButton_Click refuse to send.
        /// </summary>
        public int mSelectedFunction;
        /// <summary>
        /// Changing this value, in any function-button handler, clears the output selection and
        /// reloads the status column for the new group.
        /// </summary>
        public int mSelectedFunctionGroup;
        /// <summary>
        /// The 15 function buttons in group order (0-2 HDMI audio, 3-4 HDMI mode, 5-8 power save,
        /// 9-10 video mute, 11-14 test pattern), so ResetOutputFunctionButtonsUi can clear all of
        /// them in one loop.
        /// </summary>
        public Button[] mOutputFunctionButton = new Button[15];
        /// <summary>
        /// Numbering restarts at 0 for each group, so a value only has meaning together with
        /// mSelectedFunctionGroup. For example, HdmiAudio_Source and HdmiMode_Hdmi are both 0. The
        /// order within each group matches the order of that group's string table below.
        /// </summary>
        enum FunctionButton
        {
            HdmiAudio_Source = 0,
            HdmiAudio_Stereo,
            HdmiAudio_Off,
            HdmiMode_Hdmi = 0,
            HdmiMode_Dvi,
            PowerSave_Off = 0,
            PowerSave_5s,
            PowerSave_10s,
            PowerSave_15s,
            VideoMute_Off = 0,
            VideoMute_On,
            TestPattern_Off = 0,
            TestPattern_P1,
            TestPattern_P2,
            TestPattern_P3,
        };
        
        /// <summary>
        /// Current value of the selected group for each output, copied from MainWindow by
        /// OutputConfigUiByDataReq. -1 means unknown and is shown as "-"; any other value indexes
        /// the group's string table.
        /// </summary>
        public int[] mCurOutputConfigStatus;
        /// <summary>
        /// The five string tables are indexed by the status values in mCurOutputConfigStatus,
        /// through GetOutputConfigString.
        /// </summary>
        public string[] mHdmiAudioString = 
        {
            "Source",
            "Stereo",
            "Off",

        };
        public string[] mHdmiModeString =
        {
            "HDMI",
            "DVI",

        };
        public string[] mPowerSaveString =
        {
            "OFF",
            "5s",
            "10s",
            "15s",
        };
        public string[] mVideoMuteString =
        {
            "OFF",
            "ON",
        };
        public string[] mTestPatternString =
        {
            "OFF",
            "P1",
            "P2",
            "P3",
        };

        /// <summary>
        /// Backgrounds for unselected and selected slot and function buttons. The repaint methods
        /// compare against neither and simply reassign them.
        /// </summary>
        public SolidColorBrush mBrNonSelected;
        public SolidColorBrush mBrSelected;

        // Audio Volume
        public int mAudioVolumeMaxPage;
        public int mAudioVolumeMaxPageMod;
        public int mCurAudioVolumePage;
        public int mCurAudioVolumeStartup;
        /// <summary>
        /// 30 volume slots per page, taken from VolumeGroup1..30, VolumeSlider1..30 and
        /// VolumeText1..30. Each group box header holds the absolute output number of its slot.
        /// </summary>
        public GroupBox[] mVolumeGroupBox = new GroupBox[30];
        public Slider[] mVolumeSlider = new Slider[30];
        public TextBlock[] mVolumeText = new TextBlock[30];
        /// <summary>
        /// Per-slot flag that is set while code assigns a slider value, so
        /// VolumeSlider_ValueChanged updates the text without calling SendAudioVolumeChange.
        /// </summary>
        public bool[] mbVolumeValueFlag = new bool[30];
        /// <summary>
        /// InitControls runs here, before Loaded, which is why it only touches named controls and
        /// never mMainWindow.
        /// </summary>
        public IoConfigWindow()
        {
            InitializeComponent();

            InitControls();
        }

        /// <summary>
        /// Binds this control to the MainWindow that hosts it. The result is null if the host is
        /// some other window type.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            mMainWindow = Window.GetWindow(this) as MainWindow;
        }

        /// <summary>
        /// Resets paging and selection counters and wires the named slot controls into arrays. Each
        /// lookup casts the FindName result directly, so every control name built here must exist
        /// in the XAML.
        /// </summary>
        public void InitControls()
        {
            mScalerOutMaxPage = 0;
            mScalerOutMaxPageMod = 0;
            mCurScalerOutPage = 1;
            mCurScalerOutStartup = 1;
            mSelectedScalerOutChannelCount = 0;
            // -1 means no timing row has been chosen.
            mSelectedTimingIndex = -1;

            mOutputConfigMaxPage = 0;
            mOutputConfigMaxPageMod = 0;
            mCurOutputConfigPage = 1;
            mCurOutputConfigStartup = 1;
            mSelectedOutputConfigCount = 0;

            mAudioVolumeMaxPage = 0;
            mAudioVolumeMaxPageMod = 0;
            mCurAudioVolumePage = 1;
            // The startup values set here are placeholders: each page repaint recomputes them from
            // the current page.
            mCurAudioVolumeStartup = 0;

            mBrSelected = new SolidColorBrush(Color.FromArgb(0xFF, 0x00, 0x7A, 0xCC));
            mBrNonSelected = new SolidColorBrush(Color.FromArgb(0xFF, 0x51, 0x5C, 0x6B));

            string str = "";
            // One pass fills both 50-slot grids, because they share the slot count and the naming
            // scheme with a 1-based suffix.
            for (int i = 0; i < 50; i++)
            {
                str = "ScalerOut_ChannelButton";
                str += (i + 1).ToString();
                mScalerOutChannelButton[i] = (Button)this.FindName(str);
                // Removing the handler before adding it keeps exactly one subscription even if
                // InitControls runs more than once.
                mScalerOutChannelButton[i].Click -= ScalerOut_ChannelButtonClick;
                mScalerOutChannelButton[i].Click += ScalerOut_ChannelButtonClick;

                str = "ScalerOut_ChannelNumber";
                str += (i + 1).ToString();
                mScalerOutChannelNumText[i] = (TextBlock)this.FindName(str);
                // Slot numbers start as 1..50 and are rewritten with absolute output numbers on
                // every repaint. The click handlers read this text back to find the output number.
                mScalerOutChannelNumText[i].Text = (i + 1).ToString();

                str = "ScalerOut_ChannelName";
                str += (i + 1).ToString();
                mScalerOutChannelNameText[i] = (TextBlock)this.FindName(str);
                mScalerOutChannelNameText[i].Text = "-";

                //Output Config
                str = "OutputConfig_Button";
                str += (i + 1).ToString();
                mOutputConfigButton[i] = (Button)this.FindName(str);
                mOutputConfigButton[i].Click -= OutputConfig_ButtonClick;
                mOutputConfigButton[i].Click += OutputConfig_ButtonClick;

                str = "OutputConfig_Number";
                str += (i + 1).ToString();
                mOutputConfigNumText[i] = (TextBlock)this.FindName(str);
                mOutputConfigNumText[i].Text = (i + 1).ToString();

                str = "OutputConfig_Name";
                str += (i + 1).ToString();
                mOutputConfigNameText[i] = (TextBlock)this.FindName(str);
                mOutputConfigNameText[i].Text = "-";
            }

            // The order here must match the group ranges described for mOutputFunctionButton.
            mOutputFunctionButton[0] = HA_Source_Button; // HDMI Audio Source.
            mOutputFunctionButton[1] = HA_Stereo_Button; // HDMI Audio Stereo.
            mOutputFunctionButton[2] = HA_Off_Button; // HDMI Audio Off.
            mOutputFunctionButton[3] = HM_Hdmi_Button; // HDMI Mode HDMI.
            mOutputFunctionButton[4] = HM_Dvi_Button; // HDMI Mode DVI.
            mOutputFunctionButton[5] = PS_Off_Button; // Power Save Off.
            mOutputFunctionButton[6] = PS_5s_Button; // Power Save 5s.
            mOutputFunctionButton[7] = PS_10s_Button; // Power Save 10s.
            mOutputFunctionButton[8] = PS_15s_Button; // Power Save 15s.
            mOutputFunctionButton[9] = VM_Off_Button; // Video Mute Off.
            mOutputFunctionButton[10] = VM_On_Button; // Video Mute On.
            mOutputFunctionButton[11] = TP_Off_Button; // Test Pattern Off.
            mOutputFunctionButton[12] = TP_P1_Button; // Test Pattern P1.
            mOutputFunctionButton[13] = TP_P2_Button; // Test Pattern P2.
            mOutputFunctionButton[14] = TP_P3_Button; // Test Pattern P3.

            // No group or option is chosen at start, so the name colour falls back to the default
            // and GetOutputConfigString returns "-".
            mSelectedFunctionGroup = -1;
            mSelectedFunction = -1;

            // AudioVolume
            for (int i = 0; i < 30; i++)
            {
                str = "VolumeGroup";
                str += (i + 1).ToString();
                mVolumeGroupBox[i] = (GroupBox)this.FindName(str);
                mVolumeGroupBox[i].Header = (i + 1).ToString();

                str = "VolumeText";
                str += (i + 1).ToString();
                mVolumeText[i] = (TextBlock)this.FindName(str);
                mVolumeText[i].Text = "0";

                str = "VolumeSlider";
                str += (i + 1).ToString();
                mVolumeSlider[i] = (Slider)this.FindName(str);
                // The handler is detached while the value is zeroed, so no volume change is sent
                // (mMainWindow is still null here). It is reattached afterwards.
                mVolumeSlider[i].ValueChanged -= VolumeSlider_ValueChanged;
                mVolumeSlider[i].Value = 0;
                mVolumeSlider[i].ValueChanged += VolumeSlider_ValueChanged;

                // Starts every slot in the state where a user drag sends a volume change.
                mbVolumeValueFlag[i] = false;
            }
        }

        /// <summary>
        /// Colours all 50 name texts by the selected group. When no group is chosen (-1), none of
        /// the cases match and GreenYellow is kept.
        /// </summary>
        public void SetOutputConfigColor()
        {
            SolidColorBrush brColor = Brushes.GreenYellow;
            switch (mSelectedFunctionGroup)
            {
                case (int)FunctionGroup.HdmiAudio:
                    brColor = Brushes.Orange;
                    break;
                case (int)FunctionGroup.HdmiMode:
                    brColor = Brushes.DodgerBlue;
                    break;
                case (int)FunctionGroup.PowerSave:
                    brColor = Brushes.YellowGreen;
                    break;
                case (int)FunctionGroup.VideoMute:
                    brColor = Brushes.Plum;
                    break;
                case (int)FunctionGroup.TestPattern:
                    brColor = Brushes.CornflowerBlue;
                    break;
            }

            for (int i = 0; i < 50; i++)
            {
                mOutputConfigNameText[i].Foreground = brColor;
            }
        }

        /// <summary>
        /// Moves one page back, wrapping from page 1 to the last page. The slots are refreshed from
        /// mMainWindow.mAudioMatrixVolumes.
        /// </summary>
        private void AudioVolumePrev_Click(object sender, RoutedEventArgs e)
        {
            if (1 < mCurAudioVolumePage)
            {
                --mCurAudioVolumePage;
                AudioVolumeUiByPageChange();
                return;
            }
            mCurAudioVolumePage = mAudioVolumeMaxPage;
            AudioVolumeUiByPageChange();
        }

        /// <summary>
        /// Moves one page forward, wrapping from the last page to page 1.
        /// </summary>
        private void AudioVolumeNext_Click(object sender, RoutedEventArgs e)
        {
            if (mAudioVolumeMaxPage > mCurAudioVolumePage)
            {
                ++mCurAudioVolumePage;
                AudioVolumeUiByPageChange();
                return;
            }
            mCurAudioVolumePage = 1;
            AudioVolumeUiByPageChange();
        }

        /// <summary>
        /// Updates the dB label for a slider and, unless the change came from code, sends the new
        /// raw value to MainWindow for the output shown in the slot's header.
        /// </summary>
        private void VolumeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider slider = sender as Slider;
            // Slot index comes from the control name: VolumeSlider5 gives 4. The output number
            // comes from the group box header, so on page 2 that slot gives output 35.
            int nIndex = int.Parse(slider.Name.Replace("VolumeSlider", "")) - 1;
            int nChannel = int.Parse(mVolumeGroupBox[nIndex].Header.ToString());
            int nValue = (int)slider.Value;
            // Half a step per unit, shown as attenuation. A slider value of 12 becomes 6.0 and is
            // then negated to "-6.0 dB"; 0 stays "0.0 dB".
            float fValue = nValue / 2.0f;
            if (0 < fValue) fValue *= -1;
            string str = fValue.ToString("F1");
            str += " dB";
            // A slider value of 99 gives exactly -49.5, which is shown as MUTE in orange instead
            // of a dB figure.
            if (-49.5 == fValue)
            {
                str = "MUTE";
                mVolumeText[nIndex].Foreground = System.Windows.Media.Brushes.Orange;
            }
            else
            {
                mVolumeText[nIndex].Foreground = System.Windows.Media.Brushes.White;
            }
            mVolumeText[nIndex].Text = str;
            // The raw slider value is sent, not the dB figure. When the flag is set, the value
            // came from AudioVolumeUiByPageChange or ChangeVolumeByResponse.
            if (!mbVolumeValueFlag[nIndex])
            {
                mMainWindow.SendAudioVolumeChange(nChannel, nValue);
            }
            // Cleared here as well as by the caller, so a later user drag on this slot sends
            // again.
            mbVolumeValueFlag[nIndex] = false;
        }

        /// <summary>
        /// Marks outputs 1..mIO_Count as selected and sets the count to match. The repaint then
        /// highlights the buttons on the current page.
        /// </summary>
        private void OutputConfig_SetAllButton_Click(object sender, RoutedEventArgs e)
        {
            int nMaxOut = mMainWindow.mIO_Count;
            for (int i = 0; i < nMaxOut; i++)
            {
                mSelectedOutputConfig[i] = 1;
            }
            mSelectedOutputConfigCount = nMaxOut;
            OutputConfigUiByPageChange();
        }

        /// <summary>
        /// Clears the selection flags and all 50 highlights, then repaints the current page.
        /// </summary>
        private void OutputConfig_ClearAllButton_Click(object sender, RoutedEventArgs e)
        {
            ResetOutputConfigSelected();
            ResetSelectedOutputConfigUi();
            OutputConfigUiByPageChange();
        }

        /// <summary>
        /// Sends only when an option has been chosen and at least one output is selected. Otherwise
        /// an alert is shown and nothing is sent.
        /// </summary>
        private void OutputConfig_EnterButton_Click(object sender, RoutedEventArgs e)
        {
            if (-1 == mSelectedFunction || 1 > mSelectedOutputConfigCount)
            {
                MessageBox.Show("Select Setting and Output", "Alert");
                return;
            }
            mMainWindow.SendOutputConfigSet();

        }

        /// <summary>
        /// Moves one page back, wrapping from page 1 to the last page.
        /// </summary>
        private void OutputConfig_Prev_Click(object sender, RoutedEventArgs e)
        {
            if (1 < mCurOutputConfigPage)
            {
                --mCurOutputConfigPage;
                OutputConfigUiByPageChange();
                return;
            }
            mCurOutputConfigPage = mOutputConfigMaxPage;
            OutputConfigUiByPageChange();
        }

        /// <summary>
        /// Moves one page forward, wrapping from the last page to page 1.
        /// </summary>
        private void OutputConfig_Next_Click(object sender, RoutedEventArgs e)
        {
            if (mOutputConfigMaxPage > mCurOutputConfigPage)
            {
                ++mCurOutputConfigPage;
                OutputConfigUiByPageChange();
                return;
            }
            mCurOutputConfigPage = 1;
            OutputConfigUiByPageChange();
        }

        /// <summary>
        /// Toggles the selection of the output shown in the clicked slot, its highlight and the
        /// selection count together.
        /// </summary>
        private void OutputConfig_ButtonClick(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            // The slot index comes from the button name. The output number is read from the slot's
            // number text, so on page 2 the button OutputConfig_Button3 toggles output 53.
            int nIndex = int.Parse(btn.Name.Replace("OutputConfig_Button", "")) - 1;
            int nClickOutputNum = int.Parse(mOutputConfigNumText[nIndex].Text);
            if (0 == mSelectedOutputConfig[nClickOutputNum - 1])
            {
                mSelectedOutputConfig[nClickOutputNum - 1] = 1;
                btn.Background = mBrSelected;
                mSelectedOutputConfigCount++;
            }
            else
            {
                mSelectedOutputConfig[nClickOutputNum - 1] = 0;
                btn.Background = mBrNonSelected;
                mSelectedOutputConfigCount--;
            }
        } 

        /// <summary>
        /// All 15 function handlers follow one pattern: clear every function button's highlight,
        /// then highlight the clicked one. If the group differs from the current one, they clear
        /// the output selection, switch the group, recolour the names, reload the status column and
        /// send the group's status request.
        /// </summary>
        private void HA_Source_Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            ResetOutputFunctionButtonsUi();
            btn.Background = mBrSelected;

            // Inside the same group, the output selection is kept, so the user can change the
            // option without reselecting outputs.
            if (mSelectedFunctionGroup != (int)FunctionGroup.HdmiAudio)
            {
                ResetOutputConfigSelected();
                ResetSelectedOutputConfigUi();
                mSelectedFunctionGroup = (int)FunctionGroup.HdmiAudio;
                SetOutputConfigColor();
                OutputConfigUiByDataReq();
                mMainWindow.SendOutputConfigHdmiAudioReq();
            }

            // Set after the group block, so mSelectedFunction always refers to the group now
            // stored in mSelectedFunctionGroup.
            mSelectedFunction = (int)FunctionButton.HdmiAudio_Source;
        }
        private void HA_Stereo_Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            ResetOutputFunctionButtonsUi();
            btn.Background = mBrSelected;

            if (mSelectedFunctionGroup != (int)FunctionGroup.HdmiAudio)
            {
                ResetOutputConfigSelected();
                ResetSelectedOutputConfigUi();
                mSelectedFunctionGroup = (int)FunctionGroup.HdmiAudio;
                SetOutputConfigColor();
                OutputConfigUiByDataReq();
                mMainWindow.SendOutputConfigHdmiAudioReq();
            }

            mSelectedFunction = (int)FunctionButton.HdmiAudio_Stereo;
        }
        private void HA_Off_Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            ResetOutputFunctionButtonsUi();
            btn.Background = mBrSelected;

            if (mSelectedFunctionGroup != (int)FunctionGroup.HdmiAudio)
            {
                ResetOutputConfigSelected();
                ResetSelectedOutputConfigUi();
                mSelectedFunctionGroup = (int)FunctionGroup.HdmiAudio;
                SetOutputConfigColor();
                OutputConfigUiByDataReq();
                mMainWindow.SendOutputConfigHdmiAudioReq();
            }

            mSelectedFunction = (int)FunctionButton.HdmiAudio_Off;
        }
        /// <summary>
        /// HDMI mode handlers use the HdmiMode group and send SendOutputConfigHdmiModeReq when the
        /// group changes.
        /// </summary>
        private void HM_Hdmi_Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            ResetOutputFunctionButtonsUi();
            btn.Background = mBrSelected;

            if (mSelectedFunctionGroup != (int)FunctionGroup.HdmiMode)
            {
                ResetOutputConfigSelected();
                ResetSelectedOutputConfigUi();
                mSelectedFunctionGroup = (int)FunctionGroup.HdmiMode;
                SetOutputConfigColor();
                OutputConfigUiByDataReq();
                mMainWindow.SendOutputConfigHdmiModeReq();
            }

            mSelectedFunction = (int)FunctionButton.HdmiMode_Hdmi;
        }
        private void HM_Dvi_Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            ResetOutputFunctionButtonsUi();
            btn.Background = mBrSelected;

            if (mSelectedFunctionGroup != (int)FunctionGroup.HdmiMode)
            {
                ResetOutputConfigSelected();
                ResetSelectedOutputConfigUi();
                mSelectedFunctionGroup = (int)FunctionGroup.HdmiMode;
                SetOutputConfigColor();
                OutputConfigUiByDataReq();
                mMainWindow.SendOutputConfigHdmiModeReq();
            }

            mSelectedFunction = (int)FunctionButton.HdmiMode_Dvi;
        }
        /// <summary>
        /// Power save handlers use the PowerSave group and send SendOutputConfigPowerSaveReq when
        /// the group changes.
        /// </summary>
        private void PS_Off_Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            ResetOutputFunctionButtonsUi();
            btn.Background = mBrSelected;

            if (mSelectedFunctionGroup != (int)FunctionGroup.PowerSave)
            {
                ResetOutputConfigSelected();
                ResetSelectedOutputConfigUi();
                mSelectedFunctionGroup = (int)FunctionGroup.PowerSave;
                SetOutputConfigColor();
                OutputConfigUiByDataReq();
                mMainWindow.SendOutputConfigPowerSaveReq();
            }

            mSelectedFunction = (int)FunctionButton.PowerSave_Off;
        }
        private void PS_5s_Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            ResetOutputFunctionButtonsUi();
            btn.Background = mBrSelected;

            if (mSelectedFunctionGroup != (int)FunctionGroup.PowerSave)
            {
                ResetOutputConfigSelected();
                ResetSelectedOutputConfigUi();
                mSelectedFunctionGroup = (int)FunctionGroup.PowerSave;
                SetOutputConfigColor();
                OutputConfigUiByDataReq();
                mMainWindow.SendOutputConfigPowerSaveReq();
            }

            mSelectedFunction = (int)FunctionButton.PowerSave_5s;
        }
        private void PS_10s_Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            ResetOutputFunctionButtonsUi();
            btn.Background = mBrSelected;

            if (mSelectedFunctionGroup != (int)FunctionGroup.PowerSave)
            {
                ResetOutputConfigSelected();
                ResetSelectedOutputConfigUi();
                mSelectedFunctionGroup = (int)FunctionGroup.PowerSave;
                SetOutputConfigColor();
                OutputConfigUiByDataReq();
                mMainWindow.SendOutputConfigPowerSaveReq();
            }

            mSelectedFunction = (int)FunctionButton.PowerSave_10s;
        }
        private void PS_15s_Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            ResetOutputFunctionButtonsUi();
            btn.Background = mBrSelected;

            if (mSelectedFunctionGroup != (int)FunctionGroup.PowerSave)
            {
                ResetOutputConfigSelected();
                ResetSelectedOutputConfigUi();
                mSelectedFunctionGroup = (int)FunctionGroup.PowerSave;
                SetOutputConfigColor();
                OutputConfigUiByDataReq();
                mMainWindow.SendOutputConfigPowerSaveReq();
            }

            mSelectedFunction = (int)FunctionButton.PowerSave_15s;
        }
        /// <summary>
        /// Video mute handlers use the VideoMute group and send SendOutputConfigVideoMuteReq when
        /// the group changes.
        /// </summary>
        private void VM_Off_Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            ResetOutputFunctionButtonsUi();
            btn.Background = mBrSelected;

            if (mSelectedFunctionGroup != (int)FunctionGroup.VideoMute)
            {
                ResetOutputConfigSelected();
                ResetSelectedOutputConfigUi();
                mSelectedFunctionGroup = (int)FunctionGroup.VideoMute;
                SetOutputConfigColor();
                OutputConfigUiByDataReq();
                mMainWindow.SendOutputConfigVideoMuteReq();
            }

            mSelectedFunction = (int)FunctionButton.VideoMute_Off;
        }
        private void VM_On_Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            ResetOutputFunctionButtonsUi();
            btn.Background = mBrSelected;

            if (mSelectedFunctionGroup != (int)FunctionGroup.VideoMute)
            {
                ResetOutputConfigSelected();
                ResetSelectedOutputConfigUi();
                mSelectedFunctionGroup = (int)FunctionGroup.VideoMute;
                SetOutputConfigColor();
                OutputConfigUiByDataReq();
                mMainWindow.SendOutputConfigVideoMuteReq();
            }

            mSelectedFunction = (int)FunctionButton.VideoMute_On;
        }
        /// <summary>
        /// Test pattern handlers use the TestPattern group and send SendOutputConfigTestPatternReq
        /// when the group changes.
        /// </summary>
        private void TP_Off_Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            ResetOutputFunctionButtonsUi();
            btn.Background = mBrSelected;

            if (mSelectedFunctionGroup != (int)FunctionGroup.TestPattern)
            {
                ResetOutputConfigSelected();
                ResetSelectedOutputConfigUi();
                mSelectedFunctionGroup = (int)FunctionGroup.TestPattern;
                SetOutputConfigColor();
                OutputConfigUiByDataReq();
                mMainWindow.SendOutputConfigTestPatternReq();
            }

            mSelectedFunction = (int)FunctionButton.TestPattern_Off;
        }
        private void TP_P1_Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            ResetOutputFunctionButtonsUi();
            btn.Background = mBrSelected;

            if (mSelectedFunctionGroup != (int)FunctionGroup.TestPattern)
            {
                ResetOutputConfigSelected();
                ResetSelectedOutputConfigUi();
                mSelectedFunctionGroup = (int)FunctionGroup.TestPattern;
                SetOutputConfigColor();
                OutputConfigUiByDataReq();
                mMainWindow.SendOutputConfigTestPatternReq();
            }

            mSelectedFunction = (int)FunctionButton.TestPattern_P1;
        }
        private void TP_P2_Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            ResetOutputFunctionButtonsUi();
            btn.Background = mBrSelected;

            if (mSelectedFunctionGroup != (int)FunctionGroup.TestPattern)
            {
                ResetOutputConfigSelected();
                ResetSelectedOutputConfigUi();
                mSelectedFunctionGroup = (int)FunctionGroup.TestPattern;
                SetOutputConfigColor();
                OutputConfigUiByDataReq();
                mMainWindow.SendOutputConfigTestPatternReq();
            }

            mSelectedFunction = (int)FunctionButton.TestPattern_P2;
        }
        private void TP_P3_Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            ResetOutputFunctionButtonsUi();
            btn.Background = mBrSelected;

            if (mSelectedFunctionGroup != (int)FunctionGroup.TestPattern)
            {
                ResetOutputConfigSelected();
                ResetSelectedOutputConfigUi();
                mSelectedFunctionGroup = (int)FunctionGroup.TestPattern;
                SetOutputConfigColor();
                OutputConfigUiByDataReq();
                mMainWindow.SendOutputConfigTestPatternReq();
            }

            mSelectedFunction = (int)FunctionButton.TestPattern_P3;
        }

        /// <summary>
        /// Records the chosen timing row. A cleared selection (-1) leaves the previous index in
        /// place.
        /// </summary>
        private void TimingListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nIndex = TimingListView.SelectedIndex;
            if (-1 != nIndex)
            {
                if (mSelectedTimingIndex != nIndex)
                {
                    mSelectedTimingIndex = nIndex;
                }
            }
        }

        /// <summary>
        /// Moves one page back, wrapping from page 1 to the last page.
        /// </summary>
        private void ScalerOut_Prev_Click(object sender, RoutedEventArgs e)
        {
            if (1 < mCurScalerOutPage)
            {
                --mCurScalerOutPage;
                ScalerOutChannelUiByPageChange();
                return;
            }
            mCurScalerOutPage = mScalerOutMaxPage;
            ScalerOutChannelUiByPageChange();
        }

        /// <summary>
        /// Moves one page forward, wrapping from the last page to page 1.
        /// </summary>
        private void ScalerOut_Next_Click(object sender, RoutedEventArgs e)
        {
            if (mScalerOutMaxPage > mCurScalerOutPage)
            {
                ++mCurScalerOutPage;
                ScalerOutChannelUiByPageChange();
                return;
            }
            mCurScalerOutPage = 1;
            ScalerOutChannelUiByPageChange();
        }

        /// <summary>
        /// Toggles the selection of the output shown in the clicked slot. The output number is read
        /// from the slot's number text, so selections stay tied to outputs across pages.
        /// </summary>
        private void ScalerOut_ChannelButtonClick(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            int nIndex = int.Parse(btn.Name.Replace("ScalerOut_ChannelButton", "")) - 1;
            int nClickOutputNum = int.Parse(mScalerOutChannelNumText[nIndex].Text);
            if (0 == mSelectedScalerOutChannel[nClickOutputNum - 1])
            {
                mSelectedScalerOutChannel[nClickOutputNum - 1] = 1;
                btn.Background = mBrSelected;
                mSelectedScalerOutChannelCount++;
            }
            else
            {
                mSelectedScalerOutChannel[nClickOutputNum - 1] = 0;
                btn.Background = mBrNonSelected;
                mSelectedScalerOutChannelCount--;
            }
        }

        /// <summary>
        /// Marks outputs 1..mIO_Count as selected, then repaints so the visible slots are
        /// highlighted.
        /// </summary>
        private void ScalerOut_SetAllButton_Click(object sender, RoutedEventArgs e)
        {
            int nMaxOut = mMainWindow.mIO_Count;
            for (int i = 0; i < nMaxOut; i++)
            {
                mSelectedScalerOutChannel[i] = 1;
            }
            mSelectedScalerOutChannelCount = nMaxOut;
            ScalerOutChannelUiByPageChange();
        }

        /// <summary>
        /// Clears the flags, the count and all 50 highlights, then repaints the current page.
        /// </summary>
        private void ScalerOut_ClearAllButton_Click(object sender, RoutedEventArgs e)
        {
            ResetScalerOutChannelSelected();
            ResetSelectedScalerOutChannelUi();
            ScalerOutChannelUiByPageChange();
        }

        private void ScalerOut_EnterButton_Click(object sender, RoutedEventArgs e)
        {
            // Requires at least one selected channel and a row currently selected in the list view
            // itself, not only a remembered mSelectedTimingIndex.
            if(1 > mSelectedScalerOutChannelCount || -1 == TimingListView.SelectedIndex)
            {
                MessageBox.Show("Select Timming and Channel", "Alert");
                return;
            }
            // Passes the 0-based row index.
            mMainWindow.SendOutputScalerTimingSet(mSelectedTimingIndex);
            
        }

        /// <summary>
        /// Rebuilds the timing list from mOutputScalerTimingList, with 1-based row numbers.
        /// </summary>
        public void SetTimingListViewUi()
        {
            // ItemsSource is cleared first because WPF does not allow Items to be changed while
            // ItemsSource is set.
            if (0 < TimingListView.Items.Count)
            {
                TimingListView.ItemsSource = null;
                TimingListView.Items.Clear();
            }

            int nListCount = mOutputScalerTimingList.Count();
            mTimingListItems = new TimingListItem[nListCount];
            for (int i = 0; i < nListCount; i++)
            {
                TimingListItem item = new TimingListItem();
                item.Num = i + 1;
                item.Timing = mOutputScalerTimingList[i];
                mTimingListItems[i] = item;
            }

            TimingListView.ItemsSource = mTimingListItems;
        }

        /// <summary>
        /// Call this after mIO_Count changes. It allocates the per-output timing and selection
        /// arrays, computes the page count and shows page 1.
        /// </summary>
        public void ScalerOutChannelUiByMaxPageChange()
        {
            mScalerOutMaxPage = 0;
            mScalerOutMaxPageMod = 0;
            mCurScalerOutPage = 1;
            mCurScalerOutStartup = 1;

            // With zero outputs, the arrays are not reallocated, the page count stays 0 and no
            // repaint happens.
            int nMaxScalerOut = mMainWindow.mIO_Count;
            if (0 == nMaxScalerOut)
            {
                mScalerOutMaxPage = 0;
                mScalerOutMaxPageMod = 0;
            }
            else
            {
                // Every output starts with no timing (0), which is shown as "-".
                mOutputScalerTiming = new int[nMaxScalerOut];
                for (int i = 0; i < nMaxScalerOut; i++)
                {
                    mOutputScalerTiming[i] = 0;
                }

                mSelectedScalerOutChannel = new int[nMaxScalerOut];
                ResetScalerOutChannelSelected();

                // Rounds up to whole pages. For example, 50 outputs give 1 page with mod 0, and 51
                // give 2 pages with mod 1.
                mScalerOutMaxPage = nMaxScalerOut / 50;
                mScalerOutMaxPageMod = nMaxScalerOut % 50;
                if (0 != mScalerOutMaxPageMod)
                {
                    mScalerOutMaxPage++;
                }
            }
            if (0 != mScalerOutMaxPage)
            {
                mCurScalerOutPage = 1;
                // Overwrites the 1 set at the top. The repaint recomputes it as (page-1)*50
                // anyway.
                mCurScalerOutStartup = 0;
                ScalerOutChannelUiByPageChange();
            }
        }

        /// <summary>
        /// Clears only the backgrounds of the 50 slot buttons. The selection flags are untouched.
        /// </summary>
        public void ResetSelectedScalerOutChannelUi()
        {
            for (int i = 0; i < 50; i++)
            {
                mScalerOutChannelButton[i].Background = mBrNonSelected;
            }
        }

        /// <summary>
        /// Clears the flags for outputs 1..mIO_Count and the count. It needs
        /// mSelectedScalerOutChannel to have been allocated.
        /// </summary>
        public void ResetScalerOutChannelSelected()
        {
            int nMaxChannel = mMainWindow.mIO_Count;
            for (int i = 0; i < nMaxChannel; i++)
            {
                mSelectedScalerOutChannel[i] = 0;
            }
            mSelectedScalerOutChannelCount = 0;
        }

        /// <summary>
        /// Repaints all 50 slots for mCurScalerOutPage. It clears the highlights, writes the output
        /// numbers and timing names, and re-highlights the selected outputs.
        /// </summary>
        public void ScalerOutChannelUiByPageChange()
        {
            ResetSelectedScalerOutChannelUi();

            mCurScalerOutStartup = (mCurScalerOutPage - 1) * 50;
            // On a partial last page, slots from mod to 49 are hidden. For example, with mod 20,
            // slots 20..49 are hidden and slots 0..19 show outputs startup+1..startup+20.
            int nVisibilityOffIndex = 50 - mScalerOutMaxPageMod;
            int nStartBtnIndex = mScalerOutMaxPageMod;
            bool bLastPage = false;
            // A last page with mod 0 is full, so it takes the general path below like any other
            // page.
            if (mScalerOutMaxPage == mCurScalerOutPage) // Last Page
            {
                if (0 != mScalerOutMaxPageMod)
                {
                    for (int i = 0; i < nVisibilityOffIndex; i++)
                    {
                        mScalerOutChannelButton[nStartBtnIndex + i].Visibility = Visibility.Hidden;
                    }
                    for (int i = 0; i < mScalerOutMaxPageMod; i++)
                    {
                        mScalerOutChannelNumText[i].Text = (i + 1 + mCurScalerOutStartup).ToString();
                        // Converts the stored 1-based timing index into a list entry, with 0 shown
                        // as "-".
                        int nIndex = mOutputScalerTiming[i + mCurScalerOutStartup];
                        string str = "-";
                        if (0 != nIndex)
                        {
                            str = mOutputScalerTimingList[nIndex - 1];
                        }
                        mScalerOutChannelNameText[i].Text = str;

                        // Highlights slots whose output is selected. All highlights were cleared
                        // at the top, so unselected outputs stay plain.
                        if (1 == mSelectedScalerOutChannel[mCurScalerOutStartup + i])
                        {
                            mScalerOutChannelButton[i].Background = mBrSelected;
                        }
                    }
                    bLastPage = true;
                }
            }
            // Full pages first make the trailing slots visible again, undoing any hiding from an
            // earlier visit to the partial last page. When mod is 0, this covers all 50 slots.
            if (false == bLastPage)
            {
                for (int i = 0; i < nVisibilityOffIndex; i++)
                {
                    mScalerOutChannelButton[nStartBtnIndex + i].Visibility = Visibility.Visible;
                }
                for (int i = 0; i < 50; i++)
                {
                    mScalerOutChannelNumText[i].Text = (i + 1 + mCurScalerOutStartup).ToString();
                    int nIndex = mOutputScalerTiming[i + mCurScalerOutStartup];
                    string str = "-";
                    if (0 != nIndex)
                    {
                        str = mOutputScalerTimingList[nIndex - 1];
                    }
                    mScalerOutChannelNameText[i].Text = str;
                    
                    if (1 == mSelectedScalerOutChannel[mCurScalerOutStartup + i])
                    {
                        mScalerOutChannelButton[i].Background = mBrSelected;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the highlight on all 15 function buttons before the clicked one is highlighted.
        /// </summary>
        public void ResetOutputFunctionButtonsUi()
        {
            for (int i = 0; i < 15; i++)
            {
                mOutputFunctionButton[i].Background = mBrNonSelected;
            }
        }

        /// <summary>
        /// Clears only the backgrounds of the 50 output-config buttons. The flags are untouched.
        /// </summary>
        public void ResetSelectedOutputConfigUi()
        {
            for (int i = 0; i < 50; i++)
            {
                mOutputConfigButton[i].Background = mBrNonSelected;
            }
        }

        /// <summary>
        /// Clears the flags for outputs 1..mIO_Count and the count. It needs mSelectedOutputConfig
        /// to have been allocated.
        /// </summary>
        public void ResetOutputConfigSelected()
        {
            int nMaxChannel = mMainWindow.mIO_Count;
            for (int i = 0; i < nMaxChannel; i++)
            {
                mSelectedOutputConfig[i] = 0;
            }
            mSelectedOutputConfigCount = 0;
        }

        /// <summary>
        /// Marks every output's status as unknown (-1), which GetOutputConfigString shows as "-".
        /// </summary>
        public void ResetCurOutputConfigStatus()
        {
            int nMaxChannel = mMainWindow.mIO_Count;
            for (int i = 0; i < nMaxChannel; i++)
            {
                mCurOutputConfigStatus[i] = -1;
            }
        }

        /// <summary>
        /// Call this after mIO_Count changes. It allocates the selection and status arrays,
        /// computes the rounded-up page count and shows page 1.
        /// </summary>
        public void OutputConfigUiByMaxPageChange()
        {
            mOutputConfigMaxPage = 0;
            mOutputConfigMaxPageMod = 0;
            mCurOutputConfigPage = 1;
            mCurOutputConfigStartup = 1;

            int nMaxOut = mMainWindow.mIO_Count;
            if (0 == nMaxOut)
            {
                mOutputConfigMaxPage = 0;
                mOutputConfigMaxPageMod = 0;
            }
            else
            {
                // With zero outputs, this branch is skipped and the previous arrays, if any, are
                // kept.
                mSelectedOutputConfig = new int[nMaxOut];
                ResetOutputConfigSelected();

                mCurOutputConfigStatus = new int[nMaxOut];
                ResetCurOutputConfigStatus();

                mOutputConfigMaxPage = nMaxOut / 50;
                mOutputConfigMaxPageMod = nMaxOut % 50;
                if (0 != mOutputConfigMaxPageMod)
                {
                    mOutputConfigMaxPage++;
                }
            }
            // The repaint only happens when there is at least one page.
            if (0 != mOutputConfigMaxPage)
            {
                mCurOutputConfigPage = 1;
                mCurOutputConfigStartup = 0;
                OutputConfigUiByPageChange();
            }
        }

        /// <summary>
        /// Repaints the 50 output-config slots for mCurOutputConfigPage. The name column shows each
        /// output's status text for the current group.
        /// </summary>
        public void OutputConfigUiByPageChange()
        {
            ResetSelectedOutputConfigUi();

            mCurOutputConfigStartup = (mCurOutputConfigPage - 1) * 50;
            // With mod 20 on the last page, slots 20..49 are hidden. Full pages make those slots
            // visible again.
            int nVisibilityOffIndex = 50 - mOutputConfigMaxPageMod;
            int nStartBtnIndex = mOutputConfigMaxPageMod;
            bool bLastPage = false;
            if (mOutputConfigMaxPage == mCurOutputConfigPage) // Last Page
            {
                if (0 != mOutputConfigMaxPageMod)
                {
                    for (int i = 0; i < nVisibilityOffIndex; i++)
                    {
                        mOutputConfigButton[nStartBtnIndex + i].Visibility = Visibility.Hidden;
                    }
                    for (int i = 0; i < mOutputConfigMaxPageMod; i++)
                    {
                        mOutputConfigNumText[i].Text = (i + 1 + mCurOutputConfigStartup).ToString();
                        // The status value is turned into text through the current group's string
                        // table.
                        int nIndex = mCurOutputConfigStatus[i + mCurOutputConfigStartup];
                        string str = GetOutputConfigString(nIndex);
                        mOutputConfigNameText[i].Text = str;

                        if (1 == mSelectedOutputConfig[mCurOutputConfigStartup + i])
                        {
                            mOutputConfigButton[i].Background = mBrSelected;
                        }
                    }
                    bLastPage = true;
                }
            }
            if (false == bLastPage)
            {
                for (int i = 0; i < nVisibilityOffIndex; i++)
                {
                    mOutputConfigButton[nStartBtnIndex + i].Visibility = Visibility.Visible;
                }
                for (int i = 0; i < 50; i++)
                {
                    mOutputConfigNumText[i].Text = (i + 1 + mCurOutputConfigStartup).ToString();
                    int nIndex = mCurOutputConfigStatus[i + mCurOutputConfigStartup];
                    string str = GetOutputConfigString(nIndex); 
                    mOutputConfigNameText[i].Text = str;

                    if (1 == mSelectedOutputConfig[mCurOutputConfigStartup + i])
                    {
                        mOutputConfigButton[i].Background = mBrSelected;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a status value to its label in the current group's table, for example 1 in the
        /// HdmiMode group gives "DVI". -1, or no group selected, gives "-". Any other value must
        /// lie within the table's range.
        /// </summary>
        public string GetOutputConfigString(int nIndex)
        {
            string str = "-";
            if (-1 != nIndex)
            {
                switch (mSelectedFunctionGroup)
                {
                    case (int)FunctionGroup.HdmiAudio:
                        str = mHdmiAudioString[nIndex];
                        break;
                    case (int)FunctionGroup.HdmiMode:
                        str = mHdmiModeString[nIndex];
                        break;
                    case (int)FunctionGroup.PowerSave:
                        str = mPowerSaveString[nIndex];
                        break;
                    case (int)FunctionGroup.VideoMute:
                        str = mVideoMuteString[nIndex];
                        break;
                    case (int)FunctionGroup.TestPattern:
                        str = mTestPatternString[nIndex];
                        break;
                }
            }
            return str;
        }

        public void OutputConfigUiByDataReq()
        {
            // Statuses are reset to -1 first, so when no group matches, every output shows "-".
            ResetCurOutputConfigStatus();
            switch (mSelectedFunctionGroup)
            {
                case (int)FunctionGroup.HdmiAudio:
                    // Copies the first mIO_Count statuses from the group's array on MainWindow, so
                    // the change is visible on the next repaint.
                    Array.Copy(mMainWindow.mOutputConfigHdmiAudioStatus, mCurOutputConfigStatus, mMainWindow.mIO_Count);
                    break;
                case (int)FunctionGroup.HdmiMode:
                    Array.Copy(mMainWindow.mOutputConfigHdmiModeStatus, mCurOutputConfigStatus, mMainWindow.mIO_Count);
                    break;
                case (int)FunctionGroup.PowerSave:
                    Array.Copy(mMainWindow.mOutputConfigPowerSaveStatus, mCurOutputConfigStatus, mMainWindow.mIO_Count);
                    break;
                case (int)FunctionGroup.VideoMute:
                    Array.Copy(mMainWindow.mOutputConfigVideoMuteStatus, mCurOutputConfigStatus, mMainWindow.mIO_Count);
                    break;
                case (int)FunctionGroup.TestPattern:
                    Array.Copy(mMainWindow.mOutputConfigTestPatternStatus, mCurOutputConfigStatus, mMainWindow.mIO_Count);
                    break;
            }
            // Repaints the current page with the freshly copied statuses.
            OutputConfigUiByPageChange();
        }

        /// <summary>
        /// Call this after mIO_Count changes. It computes the 30-slot page count and shows page 1.
        /// There is no per-output array here, because volumes are read from
        /// mMainWindow.mAudioMatrixVolumes.
        /// </summary>
        public void AudioVolumeUiByMaxPageChange()
        {
            mAudioVolumeMaxPage = 0;
            mAudioVolumeMaxPageMod = 0;
            mCurAudioVolumePage = 1;
            mCurAudioVolumeStartup = 0;

            int nMaxOut = mMainWindow.mIO_Count;
            if (0 == nMaxOut)
            {
                mAudioVolumeMaxPage = 0;
                mAudioVolumeMaxPageMod = 0;
            }
            else
            {
                // Rounds up to whole pages. For example, 64 outputs give 3 pages with 4 on the
                // last.
                mAudioVolumeMaxPage = nMaxOut / 30;
                mAudioVolumeMaxPageMod = nMaxOut % 30;
                if (0 != mAudioVolumeMaxPageMod)
                {
                    mAudioVolumeMaxPage++;
                }
            }
            if (0 != mAudioVolumeMaxPage)
            {
                mCurAudioVolumePage = 1;
                mCurAudioVolumeStartup = 0;
                AudioVolumeUiByPageChange();
            }
        }

        /// <summary>
        /// Repaints the volume slots for mCurAudioVolumePage. It writes the absolute output number
        /// into each header and loads each slider from mAudioMatrixVolumes without sending.
        /// </summary>
        public void AudioVolumeUiByPageChange()
        {
            mCurAudioVolumeStartup = (mCurAudioVolumePage - 1) * 30;
            int nVisibilityOffIndex = 30 - mAudioVolumeMaxPageMod;
            int nStartBtnIndex = mAudioVolumeMaxPageMod;
            bool bLastPage = false;
            // On a partial last page, slots from mod to 29 are hidden. A full last page falls
            // through to the general path.
            if (mAudioVolumeMaxPage == mCurAudioVolumePage) // Last Page
            {
                if (0 != mAudioVolumeMaxPageMod)
                {
                    for (int i = 0; i < nVisibilityOffIndex; i++)
                    {
                        mVolumeGroupBox[nStartBtnIndex + i].Visibility = Visibility.Hidden;
                    }
                    for (int i = 0; i < mAudioVolumeMaxPageMod; i++)
                    {
                        mVolumeGroupBox[i].Header = (i + 1 + mCurAudioVolumeStartup).ToString();
                        // The flag keeps the value assignment from triggering
                        // SendAudioVolumeChange. It is cleared again in case the value did not
                        // change and the handler never ran.
                        mbVolumeValueFlag[i] = true;
                        mVolumeSlider[i].Value = mMainWindow.mAudioMatrixVolumes[i + mCurAudioVolumeStartup];
                        mbVolumeValueFlag[i] = false;
                        // If the slider already held the same value, ValueChanged did not fire and
                        // the text still shows its initial "0", so it is replaced with a zero-dB
                        // label.
                        if ("0" == mVolumeText[i].Text)
                        {
                            mVolumeText[i].Text = "0.0 db";
                        }
                    }
                    bLastPage = true;
                }
            }
            if (false == bLastPage)
            {
                for (int i = 0; i < nVisibilityOffIndex; i++)
                {
                    mVolumeGroupBox[nStartBtnIndex + i].Visibility = Visibility.Visible;
                }
                for (int i = 0; i < 30; i++)
                {
                    mVolumeGroupBox[i].Header = (i + 1 + mCurAudioVolumeStartup).ToString();
                    mbVolumeValueFlag[i] = true;
                    mVolumeSlider[i].Value = mMainWindow.mAudioMatrixVolumes[i + mCurAudioVolumeStartup];
                    mbVolumeValueFlag[i] = false;
                    if ("0" == mVolumeText[i].Text)
                    {
                        mVolumeText[i].Text = "0.0 db";
                    }
                }
            }
        }

        /// <summary>
        /// Applies a volume reported for a 1-based output to its slider without sending it back.
        /// The output must be on the current page to map onto one of the 30 slots.
        /// </summary>
        public void ChangeVolumeByResponse(int nOutput, int nValue)
        {
            // Converts to a 1-based slot position. For example, output 35 on page 2 gives 35 - 30
            // = 5, which is slot index 4.
            int nIndex = nOutput - ((mCurAudioVolumePage - 1) * 30);
            mbVolumeValueFlag[nIndex - 1] = true;
            // Setting the value runs VolumeSlider_ValueChanged, which refreshes the dB text while
            // the flag blocks the send.
            mVolumeSlider[nIndex - 1].Value = nValue;
            mbVolumeValueFlag[nIndex - 1] = false;
        }
    }
}
