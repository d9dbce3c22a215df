/*
 * Shows and edits the device connection settings, TCP address and port or serial port parameters,
 * and the logon ID and password. The owner fills the public m-fields, then calls InitUiBaseValue
 * to copy them into the controls. ApplyButton_Click validates the controls, writes them back into
 * the same fields and calls MainWindow.ChangeManagerSettings so the owner can read them.
 * Connection type 1 means TCP and 2 means serial; 0 is treated as TCP. The logon section passes a
 * confirmed ID and password to MainWindow.ChangeLogonSettings.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Net.Sockets;
namespace CyroNex
{
    /// <summary>
    /// ManagerSettings.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ManagerSettings : UserControl
    {
        /// <summary>
        /// Set in UserControl_Loaded; both apply handlers call through it to report changes.
        /// </summary>
        MainWindow mMainWindow;

        /// <summary>
        /// 1 selects TCP and 2 selects serial; 0 is shown as TCP and becomes 1 on apply.
        /// </summary>
        public int mConnectedType;
        public string mDeviceIP;
        public int mTcpPort;
        public int mComPort;
        public int mBaudrate;
        public int mDatabits;
        /// <summary>
        /// 0 is none, 1 is odd and 2 is even, matching the item order of ParityBitsCombo.
        /// </summary>
        public int mParitybit;
        public int mStopbit;

        public ManagerSettings()
        {
            InitializeComponent();
			InitControls();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            mMainWindow = Window.GetWindow(this) as MainWindow;
        }

        /// <summary>
        /// Fills the combo boxes with string items, which InitUiBaseValue selects by matching text
        /// and ApplyButton_Click parses back into numbers.
        /// </summary>
        public void InitControls()
        {
            // Only ports present when the control is constructed are listed; with none, the COM
            // combo stays empty.
            foreach(string s in SerialPort.GetPortNames())
            {
                ComPortCombo.Items.Add(s);
            }

            BaudrateCombo.Items.Add("2400");
            BaudrateCombo.Items.Add("4800");
            BaudrateCombo.Items.Add("9600");
            BaudrateCombo.Items.Add("14400");
            BaudrateCombo.Items.Add("19200");
            BaudrateCombo.Items.Add("38400");
            BaudrateCombo.Items.Add("57600");
            BaudrateCombo.Items.Add("76800");
            BaudrateCombo.Items.Add("115200");

            DataBitsCombo.Items.Add("5 bit");                       
            DataBitsCombo.Items.Add("6 bit");          
            DataBitsCombo.Items.Add("7 bit");           
            DataBitsCombo.Items.Add("8 bit");  

            StopBitsCombo.Items.Add("1");                       
            StopBitsCombo.Items.Add("2");  
            
            ParityBitsCombo.Items.Add("none");                       
            ParityBitsCombo.Items.Add("odd");          
            ParityBitsCombo.Items.Add("even");   
        }

        /// <summary>
        /// 1 enables only the IP and port boxes; any other value enables only the serial controls.
        /// </summary>
        public void SetUIByConnectedType(int nType)
        {
            if (1 == nType)
            {
                DeviceIP.IsEnabled = true;
                DevicePort.IsEnabled = true;
                ComPortCombo.IsEnabled = false;
                BaudrateCombo.IsEnabled = false;
                DataBitsCombo.IsEnabled = false;
                StopBitsCombo.IsEnabled = false;
                ParityBitsCombo.IsEnabled = false;
            }
            else
            {
                DeviceIP.IsEnabled = false;
                DevicePort.IsEnabled = false;
                ComPortCombo.IsEnabled = true;
                BaudrateCombo.IsEnabled = true;
                DataBitsCombo.IsEnabled = true;
                StopBitsCombo.IsEnabled = true;
                ParityBitsCombo.IsEnabled = true;
            }
        }

        /// <summary>
        /// Each setting left at 0 falls back to a default selection, and values absent from a
        /// combo's items also end up on the default through the null checks.
        /// </summary>
        public void InitUiBaseValue()
        {
            DeviceIP.Text = mDeviceIP;

            DevicePort.Text = mTcpPort.ToString();

            // A port number of 3 becomes "COM3"; if that name is not among the listed ports, the
            // check below picks the first port instead.
            if (0 != mComPort)
            {
                string strComPortNumber = "COM";
                    strComPortNumber += mComPort.ToString();

                ComPortCombo.SelectedItem = strComPortNumber;
            }

            // With no ports listed, the COM combo stays unselected.
            if (0 < ComPortCombo.Items.Count
                && null == ComPortCombo.SelectedItem)
            {
                ComPortCombo.SelectedIndex = 0;
            }

            if (0 != mBaudrate)
            {
                BaudrateCombo.SelectedItem = mBaudrate.ToString();
            }

            if (null == BaudrateCombo.SelectedItem)
            {
                BaudrateCombo.SelectedItem = "9600";
            }

            // A value of 7 becomes "7 bit", the exact text of the matching item.
            if (0 != mDatabits)
            {
                string strDatabits = mDatabits.ToString();
                strDatabits += " bit";
                DataBitsCombo.SelectedItem = strDatabits;
            }

            if (null == DataBitsCombo.SelectedItem)
            {
                DataBitsCombo.SelectedItem = "8 bit";
            }

            if (0 != mStopbit)
            {
                StopBitsCombo.SelectedItem = mStopbit.ToString();
            }

            if (null == StopBitsCombo.SelectedItem)
            {
                StopBitsCombo.SelectedItem = "1";
            }

            string strParityBit;
            // Maps the stored number to the item text; an unknown value such as 5 falls through to
            // "none".
            if (1 == mParitybit)
            {
                strParityBit = "odd";
            }
            else if (2 == mParitybit)
            {
                strParityBit = "even";
            }
            else
            {
                strParityBit = "none";
            }

            ParityBitsCombo.SelectedItem = strParityBit;
            
            if (null == ParityBitsCombo.SelectedItem)
            {
                ParityBitsCombo.SelectedItem = "none";
            }

            // Sets both the radio button and the enabled controls, since checking the radio here
            // does not go through TypeRadio_Click.
            if (0 == mConnectedType
                || 1 == mConnectedType)
            {
                TcpRadio.IsChecked = true;
                SetUIByConnectedType(1);
            }
            else
            {
                ComportRadio.IsChecked = true;
                SetUIByConnectedType(2);
            }
        }

        private void TypeRadio_Click(object sender, RoutedEventArgs e)
        {
            if (TcpRadio.IsChecked == true)
            {
                SetUIByConnectedType(1);
            }
            else
            {
                SetUIByConnectedType(2);
            }
        }

        /// <summary>
        /// The checks run before the confirmation prompt, so invalid input never reaches the
        /// fields.
        /// </summary>
        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            if (true == TcpRadio.IsChecked
                && 0 >= DeviceIP.Text.Length)
            {
                MessageBox.Show("The IP address can not be set to an empty value.", "Alert");
                return;
            }
            if (true == ComportRadio.IsChecked
                && null == ComPortCombo.SelectedItem)
            {
                MessageBox.Show("The COM port can not be set to an empty value.", "Alert");
                return;
            }
            int nTcpPort;
            // The port text must parse as an int even when serial is chosen, because the TCP port
            // is stored in both modes.
            if (!int.TryParse(DevicePort.Text, out nTcpPort))
            {
                MessageBox.Show("The port can not be set to an invalid value.", "Alert");
                return;
            }

            if (MessageBox.Show("Do you want to apply the changed settings ?", "Alert", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                if (0 == mConnectedType)
                {
                    mConnectedType = 1;
                }

                if(true == TcpRadio.IsChecked)
                {
                    mConnectedType = 1;
                }
                else
                {
                    mConnectedType = 2;
                }

                // IP and TCP port are stored for both types; the serial fields below are only
                // updated for type 2.
                mDeviceIP = DeviceIP.Text;
                mTcpPort = nTcpPort;

                if (2 == mConnectedType)
                {
                    string strComPortNumber = (string)ComPortCombo.SelectedItem;
                        // "COM3" becomes "3" and parses to 3.
                        strComPortNumber = strComPortNumber.Replace("COM", "");
                    mComPort = int.Parse(strComPortNumber);

                    string strConnectParam = (string)BaudrateCombo.SelectedItem;
                    mBaudrate = int.Parse(strConnectParam);

                        strConnectParam = (string)DataBitsCombo.SelectedItem;
                        // "8 bit" becomes "8 ", which int.Parse accepts because its default style
                        // allows trailing whitespace.
                        strConnectParam = strConnectParam.Replace("bit", "");
                    mDatabits = int.Parse(strConnectParam);

                        strConnectParam = (string)StopBitsCombo.SelectedItem;
                    mStopbit = int.Parse(strConnectParam);

                    // The index order none, odd, even gives 0, 1 and 2, the same mapping
                    // InitUiBaseValue reads.
                    mParitybit = ParityBitsCombo.SelectedIndex;
                }

                // Called only after every field for the chosen type has been written.
                mMainWindow.ChangeManagerSettings();
            }
        }

        private void LogonInfo_ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            string ID = ID_Text.Text;
            string PW = PW_Text.Password;
            string PWC = PWC_Text.Password;

            // Checks run in order: empty ID, then empty password or confirmation, then mismatch;
            // the first failure shows a message and stops.
            if (0 >= ID.Length)
            {
                MessageBox.Show("ID cannot be set to an empty value.", "Alert");
                return;
            }
            if (0 >= PW.Length
                || 0 >= PWC.Length)
            {
                MessageBox.Show("Password or Confirm Password cannot be set to an empty value.", "Alert");
                return;
            }
            if (PW != PWC)
            {
                MessageBox.Show("Password and Confirm Password do not match.", "Alert");
                return;
            }

            if (MessageBoxResult.Yes == MessageBox.Show("Do you want to change ID and Password?", "Warning", MessageBoxButton.YesNo))
            {
                mMainWindow.ChangeLogonSettings(ID, PW);
                // The inputs are cleared only after a confirmed change; a cancelled prompt leaves
                // them as typed.
                ID_Text.Text = "";
                PW_Text.Password = "";
                PWC_Text.Password = "";
            }
        }
    }
}
