/*
 * Dialog for the volume of one audio output. The caller sets mMainWindow and mOutputNumber before
 * showing it. The slider then mirrors mAudioMatrixVolumes, and each user move is sent back through
 * SendAudioVolumeChange. mbValueFlag is raised around programmatic slider updates, so those
 * updates only redraw the label and do not send a change back.
 */
using System.Windows;
using System.Windows.Media;
namespace CyroNex
{
    /// <summary>
    /// VolumeInfoWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class VolumeInfoWindow : Window
    {
        public int mOutputNumber = 0;
        public MainWindow mMainWindow = null;
        public bool mbValueFlag = false;
        public VolumeInfoWindow()
        {
            InitializeComponent();
            
            InitControls();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            InitUiSetting();
        }
        public void InitControls()
        {
            mOutputNumber = 0;

            OutputNameText.Text = "";
            AudioValueText.Text = "0 dB";
            VolumeSlider.Value = 0;
            mbValueFlag = false;
        }

        public void InitUiSetting()
        {
            string sStr = "Audio Output ";
            sStr += mOutputNumber.ToString();
            OutputNameText.Text = sStr;
            mbValueFlag = true;
            // The output number is 1-based while the array is 0-based, so output 3 reads element
            // 2.
            VolumeSlider.Value = mMainWindow.mAudioMatrixVolumes[mOutputNumber - 1];
            mbValueFlag = false;
        }
        public void ChangeVolumeByResponse()
        {
            mbValueFlag = true;
            VolumeSlider.Value = mMainWindow.mAudioMatrixVolumes[mOutputNumber - 1];
            mbValueFlag = false;
        }
        private void VolumeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int nRealVal = (int)VolumeSlider.Value;
            // Each slider step is half a decibel, shown as a non-positive value: raw 10 shows -5.0
            // dB, and raw 99 gives -49.5, which is shown as MUTE.
            float fDispVal = nRealVal / 2.0f;
            if (0 < fDispVal)
            {
                fDispVal *= -1;
            }

            string dispString = fDispVal.ToString("F1");
            dispString += " dB";

            if (-49.5 == fDispVal)
            {
                dispString = "MUTE";
                AudioValueText.Foreground = Brushes.Orange;
            }
            else
            {
                AudioValueText.Foreground = Brushes.White;
            }

            AudioValueText.Text = dispString;

            if (false == mbValueFlag)
            {
                mMainWindow.SendAudioVolumeChange(mOutputNumber, nRealVal);
            }

            // The flag is cleared after every change, so only the one programmatic update it
            // guarded skips sending.
            mbValueFlag = false;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }
    }
}
