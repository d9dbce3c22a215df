using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CyroNex
{
    /// <summary>
    /// SettingsWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SettingsWindow : UserControl
    {
        //메인윈도우 핸들
        public MainWindow mMainWindow = null;
        
        //RS232 Baudrate
        public int mBaudrate;

        //RS232 Databits
        public int mDatabits;

        //RS232 Parity
        public int mParitybit;

        //RS232 Stopbit
        public int mStopbit;

        //Wifi SSID
        public String mSSID;

        //Wifi Password
        public String mWifiPassword;

        //Wifi IP Address
        public String mWifiIp;

        //Wifi On Off Mode
        public int mWifiMode;

        //Lan IP Address
        public String mLanIp;

        //Lan GW Address
        public String mLanGw;

        //Lan Subnet Mask
        public String mLanSm;

        //Lan Mac Address
        public String mLanMac;

        //Lan Keep Alive On Off Mode
        public int mLanKeepAlive;

        //Touch Lock Mode
        public bool mbTouchLock;

        //Input Max Page
        public int mInputMaxPage;

        //Input Max Page Mod
        public int mInputMaxPageMod;

        //Current Input Page
        public int mCurInputPage;

        //Current Input Startup
        public int mCurInputStartup;

        //Input Button 100개 핸들
        public Button[] mInputButton = new Button[100];

        //Selected Input Flag
        public int[] mSelectedInput;

        //Selected Input Count
        public int mSelectedInputCount;

        //Output Max Page
        public int mOutputMaxPage;

        //Output Max Page Mod
        public int mOutputMaxPageMod;

        //Current Output Page
        public int mCurOutputPage;

        //Current Output Startup
        public int mCurOutputStartup;

        //Output Button 100개 핸들
        public Button[] mOutputButton = new Button[100];

        //Selected Output Flag
        public int[] mSelectedOutput;

        //Selected Output Count
        public int mSelectedOutputCount;

        //Firmware Path
        public string mFirmwareFilePath;

        public SolidColorBrush mBrNone;
        public SolidColorBrush mBrGreen;
        public SolidColorBrush mBrAmber;
        public SolidColorBrush mBrRed;
        public SolidColorBrush mBrSelected;
        public SolidColorBrush mBrNonSelected;
        public SolidColorBrush mBrBorderLineNone;
        public SolidColorBrush mBrBorderLineSelected;

        //Firmware Upgrade Window 핸들
        public FirmwareUpgradeWindow mFirmwareWindow;

        //생성자
        public SettingsWindow()
        {
            InitializeComponent();

            //창초기화
            InitControls();
        }

        //창 초기화
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //메인윈도우 핸들 설정
            mMainWindow = Window.GetWindow(this) as MainWindow;
        }

        //Product ID 설정
        private void ProductID_Modify_Button_Click(object sender, RoutedEventArgs e)
        {
            //ProductID 설정값
            String SendData = Edit_ProductID.Text;

            //ProductID 설정
            mMainWindow.SendProductIDSet(SendData);
        }

        //RS232 설정
        private void Rs232_Modify_Button_Click(object sender, RoutedEventArgs e)
        {
            //RS232 설정값
            int Baudrate = (BaudrateCombo.SelectedIndex + 1);
            int Stopbit = (StopBitsCombo.SelectedIndex + 1);
            int Paritybit = (ParityBitsCombo.SelectedIndex + 1);

            //RS232 설정
            mMainWindow.SendRs232Setting(Baudrate, Stopbit, Paritybit);
        }

        //Wifi 설정
        private void Wifi_Modify_Button_Click(object sender, RoutedEventArgs e)
        {
            //Wifi 설정값
            String SSID = Edit_Wifi_SSID.Text;
            String Password = Edit_Wifi_Password.Password;
            String IpAddress = Edit_Wifi_IPAddress.Text;
            
            //Wifi 설정
            mMainWindow.SendWifiSet(SSID, Password, IpAddress);
        }

        //Lan 설정
        private void Lan_Modify_Button_Click(object sender, RoutedEventArgs e)
        {
            //Lan 설정값
            String IpAddress = Edit_IPAddress.Text;
            String Gw = Edit_GwAddress.Text;
            String Subnet = Edit_SubnetMask.Text;

            string[] strMac = Edit_MacAddress.Text.Split('.');

            int[] mac = new int[6];

            string strRealMac = "";

            for (int i = 0; i < 6; i++)
            {
                try
                {
                    mac[i] = Convert.ToInt32(strMac[i], 16);
                }
                catch (Exception)
                {
                    MessageBox.Show("Please check the MAC address.", "Alert");
                    return;
                }

                strRealMac += String.Format("{0:D3}", mac[i]);

                if (i != 5)
                {
                    strRealMac += ".";
                }
            }
            
            //Lan 설정
            mMainWindow.SendLanSetting(IpAddress, Gw, Subnet, strRealMac);
        }

        //Wifi On Off 토글 버튼 클릭
        private void WifiStatusToggleButton_Click(object sender, RoutedEventArgs e)
        {
            int WifiSetOnOffMode = 0;

            if (true == WifiStatusToggleButton.IsChecked)
            {
                WifiSetOnOffMode = 1;
            }

            //Wifi On Off 설정
            mMainWindow.SendWifiOnOffSet(WifiSetOnOffMode);
        }

        //Wifi Lan Keep Alive On Off 토글 버튼 클릭
        private void KeepAliveToggleButton_Click(object sender, RoutedEventArgs e)
        {
            int KeepAliveOnOffMode = 0;

            if (true == KeepAliveToggleButton.IsChecked)
            {
                KeepAliveOnOffMode = 1;
            }

            //Lan Keep Alive On Off 설정
            mMainWindow.SendLanKeepAliveOnOffSet(KeepAliveOnOffMode);
        }

        //Touch Lock On Off 토글 버튼 클릭
        private void TouchLockOnOffButton_Click(object sender, RoutedEventArgs e)
        {
            bool bTouchLockSetFlag = false;

            if (true == TouchLockOnOffButton.IsChecked)
            {
                bTouchLockSetFlag = true;
            }

            //Touch Lock On Off 설정
            mMainWindow.SendTouchLockSet(bTouchLockSetFlag);
        }

        //Firmware File 불러오기 버튼 클릭
        private void FirmwareFileBrowse_Button_Click(object sender, RoutedEventArgs e)
        {
             OpenFileDialog dlg = new OpenFileDialog();

            //기본 확장자 指定
            dlg.DefaultExt = ".bin";

            //파일 확장자 필터
            dlg.Filter = "Firmware Files (*.bin)|*.bin";

            //다이얼로그를 연다.
            if (true == dlg.ShowDialog())
            {
                //선택한 파일의 경로를 보관한다.
                mFirmwareFilePath = dlg.FileName;

                //Firmware 파일의 이름만 UI에 보여준다.
                Edit_Firmware_File.Text = " " + System.IO.Path.GetFileName(mFirmwareFilePath);
            }
        }

        //Firmware Upgrade 버튼 클릭
        private void FirmwareUpgrade_Button_Click(object sender, RoutedEventArgs e)
        {
            //업다운로드 화일이 선택되지않았다면 반환
            if(0 >= mFirmwareFilePath.Length)
            {
                MessageBox.Show("Please select the firmware file and proceed with the upgrade.", "Alert");

                return;
            }

            //Firmware Upgrade 진행여부 확인
            if (MessageBoxResult.Yes == MessageBox.Show("Are you sure you want to proceed with the firmware upgrade?", "Alert", MessageBoxButton.YesNo))
            {
                //Firmware Upgrade 진행중 표시
                mMainWindow.mFirmUpFlag = true;

                //FirmwareUpgradeWindow 핸들 초기화
                mFirmwareWindow = null;

                //여유시간
                System.Threading.Thread.Sleep(200);

                //FirmwareUpgradeWindow 창 객체화
                mFirmwareWindow = new FirmwareUpgradeWindow();

                //업그레이드를 요청한다.
                mFirmwareWindow.mStepFlag = 0;

                //선택된 Firmware 파일
                mFirmwareWindow.mFirmwareFilePath = mFirmwareFilePath;

                //메인윈도우 핸들
                mFirmwareWindow.mMainWindow = mMainWindow;

                //부모로 MainWindow 지정
                mFirmwareWindow.Owner = mMainWindow;

                //Firmware Upgrade 초기화
                mFirmwareWindow.InitFirmwareUpgrade();

                //Firmware Upgrade 화면표시
                mFirmwareWindow.ShowDialog();

                //창이 완전히 닫힐때까지 여유시간
                System.Threading.Thread.Sleep(200);

                //Firmware Path 초기화
                mFirmwareFilePath = "";

                //Firmware 파일이름 초기화
                Edit_Firmware_File.Text = "";
            }
        }

        //선택된 I/O Reset 버튼 클릭
        private void Selected_IO_Reset_Button_Click(object sender, RoutedEventArgs e)
        {
            if(1 > mSelectedInputCount && 1 > mSelectedOutputCount)
            {
                //Input 또는 Output 포트가 선택되지 않음
                MessageBox.Show("Select Input or Output", "Alert");

                //창 종료
                return;
            }

            //사용자에게 한번 더 확인
            if (MessageBoxResult.Yes == MessageBox.Show("Do you want to selected I/O RESET?", "Warning", MessageBoxButton.YesNo))
            {
                if(0 < mSelectedInputCount)
                {
                    //입력포트 리셋
                    mMainWindow.SendInputPortReset();

                    //전송 간 여유시간
                    System.Threading.Thread.Sleep(200);
                }

                if(0 < mSelectedOutputCount)
                {
                    //출력포트 리셋
                    mMainWindow.SendOutputPortReset();
                }
            }
        }

        //Main Reset 버튼 클릭
        private void Main_Reset_Button_Click(object sender, RoutedEventArgs e)
        {
            //사용자에게 한번 더 확인
            if (MessageBoxResult.Yes == MessageBox.Show("Do you want to Main RESET?", "Warning", MessageBoxButton.YesNo))
            {
                //Main RESET
                mMainWindow.SendMainReset();
            }
        }

        //Factory Reset 버튼 클릭
        private void Factory_Reset_Button_Click(object sender, RoutedEventArgs e)
        {
            //사용자에게 한번 더 확인
            if (MessageBoxResult.Yes == MessageBox.Show("Do you want to Factory RESET?", "Warning", MessageBoxButton.YesNo))
            {
                //Factory RESET
                mMainWindow.SendFactoryReset();
            }
        }

        //Input 이전 버튼 클릭
        private void InputPrev_Click(object sender, RoutedEventArgs e)
        {
            if(1 < mCurInputPage)
            {
                mCurInputPage--;
                SetInputUiByPageChange();
                return;
            }

            mCurInputPage = mInputMaxPage;
            SetInputUiByPageChange();

            return;
        }

        //Input 다음 버튼 클릭
        private void InputNext_Click(object sender, RoutedEventArgs e)
        {
            if(mInputMaxPage > mCurInputPage)
            {
                mCurInputPage++;
                SetInputUiByPageChange();
                return;
            }

            mCurInputPage = 1;
            SetInputUiByPageChange();

            return;
        }

        //Input 버튼 클릭
        private void InputButton_Click(object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;
            int int_Number = int.Parse(((string)b.Content).Replace(" ", ""));

            if(mSelectedInput[int_Number-1] == 0)
            {
                //선택
                mSelectedInput[int_Number-1] = 1;

                //선택된 한 페이지에서 보여줄 갯수만큼 색변경
                b.Background = mBrSelected;

                //선택된 Input 갯수 증가
                mSelectedInputCount++;
            }
            else
            {
                //선택해제
                mSelectedInput[int_Number-1] = 0;

                //선택된 한 페이지에서 보여줄 갯수만큼 색변경
                b.Background = mBrNonSelected;

                //선택된 Input 갯수 감소
                mSelectedInputCount--;
            }
        }

        //Output 이전 버튼 클릭
        private void OutputPrev_Click(object sender, RoutedEventArgs e)
        {
            if (1 < mCurOutputPage)
            {
                mCurOutputPage--;
                SetOutputUiByPageChange();
                return;
            }

            mCurOutputPage = mOutputMaxPage;
            SetOutputUiByPageChange();

            return;
        }

        //Output 다음 버튼 클릭
        private void OutputNext_Click(object sender, RoutedEventArgs e)
        {
            if (mOutputMaxPage > mCurOutputPage)
            {
                mCurOutputPage++;
                SetOutputUiByPageChange();
                return;
            }

            mCurOutputPage = 1;
            SetOutputUiByPageChange();

            return;
        }

        //Output 버튼 클릭
        private void OutputButton_Click(object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;
            int int_Number = int.Parse(((string)b.Content).Replace(" ", ""));

            if (mSelectedOutput[int_Number - 1] == 0)
            {
                //선택
                mSelectedOutput[int_Number - 1] = 1;

                //선택된 한 페이지에서 보여줄 갯수만큼 색변경
                b.Background = mBrSelected;

                //선택된 Output 갯수 증가
                mSelectedOutputCount++;
            }
            else
            {
                //선택해제
                mSelectedOutput[int_Number - 1] = 0;

                //선택된 한 페이지에서 보여줄 갯수만큼 색변경
                b.Background = mBrNonSelected;

                //선택된 Output 갯수 감소
                mSelectedOutputCount--;
            }
        }

        //창 초기화
        public void InitControls()
        {
            //Touch Lock 기본 false
            mbTouchLock = false;
            
            //Input 최대 페이지 초기화
            mInputMaxPage = 0;

            //Input 최대 페이지 Mod 초기화
            mInputMaxPageMod = 0;

            //Input 현재 페이지 1로 초기화
            mCurInputPage = 1;

            //Input 현재 페이지 시작 인덱스 1로 초기화
            mCurInputStartup = 1;

            //Input 선택 포트 갯수 초기화
            mSelectedInputCount = 0;

            //Output 최대 페이지 초기화
            mOutputMaxPage = 0;

            //Output 최대 페이지 Mod 초기화
            mOutputMaxPageMod = 0;

            //Output 현재 페이지 1로 초기화
            mCurOutputPage = 1;

            //Output 현재 페이지 시작 인덱스 1로 초기화
            mCurOutputStartup = 1;

            //Output 선택 포트 갯수 초기화
            mSelectedOutputCount = 0;

            //배경 브러시 색상 생성
            mBrNone = new SolidColorBrush(Color.FromArgb(255, 82, 82, 82));
            mBrSelected = new SolidColorBrush(Color.FromArgb(255, 0, 122, 204));
            mBrNonSelected = new SolidColorBrush(Color.FromArgb(255, 81, 92, 107));

            String strButtonName = "";

            //Input, Output 버튼 핸들 획득
            for (int i = 0; i < 100; i++)
            {
                //버튼 이름 생성
                strButtonName = "InputButton";
                strButtonName += (i + 1);

                mInputButton[i] = (Button)FindName(strButtonName);
                mInputButton[i].Background = mBrNonSelected;
                mInputButton[i].Content = (i + 1).ToString();
                mInputButton[i].Click -= new RoutedEventHandler(InputButton_Click);
                mInputButton[i].Click += new RoutedEventHandler(InputButton_Click);

                //버튼 이름 생성
                strButtonName = "OutputButton";
                strButtonName += (i + 1);

                mOutputButton[i] = (Button)FindName(strButtonName);
                mOutputButton[i].Background = mBrNonSelected;
                mOutputButton[i].Content = (i + 1).ToString();
                mOutputButton[i].Click -= new RoutedEventHandler(OutputButton_Click);
                mOutputButton[i].Click += new RoutedEventHandler(OutputButton_Click);
            }
            
            //RS232 Parameter 초기화
            {
                mBaudrate = 0;
                mDatabits = 8;
                mParitybit = 0;
                mStopbit = -1;

                BaudrateCombo.Items.Clear();
                BaudrateCombo.Items.Add("4800 bps");
                BaudrateCombo.Items.Add("9600 bps");
                BaudrateCombo.Items.Add("14400 bps");
                BaudrateCombo.Items.Add("19200 bps");
                BaudrateCombo.Items.Add("38400 bps");
                BaudrateCombo.Items.Add("57600 bps");
                BaudrateCombo.Items.Add("76800 bps");
                BaudrateCombo.Items.Add("115200 bps");

                DataBitsCombo.Items.Clear();
                DataBitsCombo.Items.Add("5 bit");
                DataBitsCombo.Items.Add("6 bit");
                DataBitsCombo.Items.Add("7 bit");
                DataBitsCombo.Items.Add("8 bit");
                DataBitsCombo.SelectedIndex = 3;

                //Fixed 8 bit
                DataBitsCombo.IsEnabled = false;

                StopBitsCombo.Items.Clear();
                StopBitsCombo.Items.Add("1 bit");
                StopBitsCombo.Items.Add("2 bit");
                StopBitsCombo.SelectedItem = "2 bit";

                ParityBitsCombo.Items.Clear();
                ParityBitsCombo.Items.Add("None");
                ParityBitsCombo.Items.Add("Even");
                ParityBitsCombo.Items.Add("Odd");
            }
            
            //Wifi Parameter 초기화
            {
                mSSID = "";
                mWifiPassword = "";
                mWifiIp = "";
                mWifiMode = 0;
            }

            //Lan Parameter 초기화
            {
                mLanIp = "";
                mLanGw = "";
                mLanSm = "";
                mLanMac = "";
                mLanKeepAlive = 0;
            }

            //Firmware Parameter 초기화
            {
                mFirmwareFilePath = "";
            }
        }

        //UI로딩완료
        public void UiLoadedProc()
        {

        }

        //ProductID Response 값에 따른 UI 변경
        public void SetProductIDUiByResponse()
        {
            //ProductID 설정값 세팅
            Edit_ProductID.Text = mMainWindow.mProductID.ToString();
        }

        //RS232 설정 Response 값에 따른 UI 변경
        public void SetRs232UiByResponse()
        {
            //Baudrate 설정
            if (0 != mBaudrate)
            {
                string strBaudrate = mBaudrate.ToString();

                strBaudrate += " bps";
                BaudrateCombo.SelectedItem = strBaudrate;
            }

            //Databits 설정
            if (0 != mDatabits)
            {
                string strDatabits = mDatabits.ToString();

                strDatabits += " bit";
                DataBitsCombo.SelectedItem = strDatabits;
            }

            //Stopbit 설정
            if (0 != mStopbit)
            {
                string strStopbit = mStopbit.ToString();

                strStopbit += " bit";
                StopBitsCombo.SelectedItem = strStopbit;
            }

            //Paritybit 설정
            String strParitybit = "";

            //1 : None,  2 : Even,  3 : Odd
            if (1 == mParitybit)
            {
                //None 설정
                strParitybit = "None";
            }
            else if (2 == mParitybit)
            {
                //Even 설정
                strParitybit = "Even";
            }
            else if (3 == mParitybit)
            {
                //Odd 설정
                strParitybit = "Odd";
            }

            if (-1 != mParitybit)
            {
                ParityBitsCombo.SelectedItem = strParitybit;
            }
        }

        //Wifi 설정 Response 값에 따른 UI 변경
        public void SetWifiUiByResponse()
        {
            //Wifi 설정값 세팅
            Edit_Wifi_SSID.Text = mSSID;
            Edit_Wifi_Password.Password = mWifiPassword;
            Edit_Wifi_IPAddress.Text = mWifiIp;

            if (0 == mWifiMode)
            {
                WifiStatusToggleButton.IsChecked = false;
            }
            else
            {
                WifiStatusToggleButton.IsChecked = true;
            }

            //Wifi 기능 Off Mode에 따라 UI변경
            SetWifiUiByOnOffStatus();
        }

        //Wifi 기능 Off Mode에 따라 UI변경
        public void SetWifiUiByOnOffStatus()
        {
            if (1 == mWifiMode)
            {
                Edit_Wifi_SSID.IsEnabled = false;
                Edit_Wifi_Password.IsEnabled = false;
                Edit_Wifi_IPAddress.IsEnabled = false;
            }
            else
            {
                Edit_Wifi_SSID.IsEnabled = true;
                Edit_Wifi_Password.IsEnabled = true;
                Edit_Wifi_IPAddress.IsEnabled = true;
            }
        }

        //Lan 설정 Response 값에 따른 UI 변경
        public void SetLanUiByResponse()
        {
            //Lan 설정값 세팅
            Edit_IPAddress.Text = mLanIp;
            Edit_GwAddress.Text = mLanGw;
            Edit_SubnetMask.Text = mLanSm;
            Edit_MacAddress.Text = mLanMac;

            if (0 == mLanKeepAlive)
            {
                KeepAliveToggleButton.IsChecked = false;
            }
            else
            {
                KeepAliveToggleButton.IsChecked = true;
            }
        }

        //Touch Lock UI 설정
        public void TouchLockUiByResponse()
        {
            TouchLockOnOffButton.IsChecked = mbTouchLock;
        }

        //Max Page UI PageChange
        public void SetUibyMaxPageChange()
        {
            //UI List PageChange 설정값 초기화
            {
                //Input 최대 페이지 초기화
                mInputMaxPage = 0;

                //Input 최대 페이지 Mod 초기화
                mInputMaxPageMod = 0;

                //Input 현재 페이지 1로 초기화
                mCurInputPage = 1;

                //Input 현재 페이지 시작 인덱스 1로 초기화
                mCurInputStartup = 1;

                //Input 선택 포트 갯수 초기화
                mSelectedInputCount = 0;

                //Output 최대 페이지 초기화
                mOutputMaxPage = 0;

                //Output 최대 페이지 Mod 초기화
                mOutputMaxPageMod = 0;

                //Output 현재 페이지 1로 초기화
                mCurOutputPage = 1;

                //Output 현재 페이지 시작 인덱스 1로 초기화
                mCurOutputStartup = 1;

                //Output 선택 포트 갯수 초기화
                mSelectedOutputCount = 0;
            }

            //I/O 포트 갯수 획득
            int IO_Count = mMainWindow.mIO_Count;

            //포트 갯수가 0인경우 
            if (0 == IO_Count)
            {
                //Input 최대 페이지 초기화
                mInputMaxPage = 0;

                //Input 최대 페이지 Mod 초기화
                mInputMaxPageMod = 0;

                //Output 최대 페이지 초기화
                mOutputMaxPage = 0;

                //Output 최대 페이지 Mod 초기화
                mOutputMaxPageMod = 0;
            }
            else
            {
                //Input 선택여부 확인을 위해 Input 최대 갯수 만큼 배열 생성
                mSelectedInput = new int[IO_Count];

                //Input 선택여부 초기화
                ResetInputSelected();

                //Output 선택여부 확인을 위해 Output 최대 갯수 만큼 배열 생성
                mSelectedOutput = new int[IO_Count];

                //Output 선택여부 초기화
                ResetOutputSelected();

                //Input 최대 페이지 구하기
                mInputMaxPage = IO_Count / 100;

                //Input 최대 페이지 Mod 구하기
                mInputMaxPageMod = IO_Count % 100;

                //Output 최대 페이지 구하기
                mOutputMaxPage = IO_Count / 100;

                //Output 최대 페이지 Mod 구하기
                mOutputMaxPageMod = IO_Count % 100;

                //잔여함수가 존재할경우
                if (0 != mInputMaxPageMod)
                {
                    mInputMaxPage++;
                }

                //잔여함수가 존재할경우
                if (0 != mOutputMaxPageMod)
                {
                    mOutputMaxPage++;
                }
            }

            //Output PageChage
            if (0 != mOutputMaxPage)
            {
                //Page 번호
                mCurOutputPage = 1;

                //Page 번호에 따른 시작번호 업데이트된 번호로 업데이트
                mCurOutputStartup = 0;

                //Ouput UI PageChange
                SetOutputUiByPageChange();
            }

            //Input PageChage
            if (0 != mInputMaxPage)
            {
                //Page 번호
                mCurInputPage = 1;

                //Page 번호에 따른 시작번호 업데이트된 번호로 업데이트
                mCurInputStartup = 0;

                //Input UI PageChange
                SetInputUiByPageChange();
            }
        }

        //입력포트 UI 선택 초기화
        public void ResetSelectedInputUi()
        {
            for (int i = 0; i < 100; i++)
            {
                //Input Button 초기화
                mInputButton[i].Background = mBrNonSelected;
            }
        }

        //입력포트 선택여부 초기화
        public void ResetInputSelected()
        {
            int IO_Count = mMainWindow.mIO_Count;

            for (int i = 0; i < IO_Count; i++)
            {
                //Input 포트 선택여부 초기화
                mSelectedInput[i] = 0;
            }

            //선택된 입력포트 갯수 초기화
            mSelectedInputCount = 0;
        }

        //Input UI 페이지 변경 요청
        public void SetInputUiByPageChange()
        {
            //선택된 포트 UI 먼저 초기화
            ResetSelectedInputUi();

            //Page 번호에 따른 시작번호 업데이트된 번호로 업데이트
            mCurInputStartup = (mCurInputPage - 1) * 100;

            //마지막 페이지에서 숨길 버튼 갯수
            int InputMaxPageCeil = 100 - mInputMaxPageMod;

            //버튼 시작 인덱스
            int InputButtonStartup = mInputMaxPageMod;

            //Collapsed setting 완료 여부
            bool bInputCollapsedSettingCompleteFlag = false;

            //Input UI Visible, Collapsed 할당
            if (mInputMaxPage == mCurInputPage && 0 != mInputMaxPageMod)
            {
                //숨기기 처리
                for (int i = 0; i < InputMaxPageCeil; i++)
                {
                    mInputButton[InputButtonStartup + i].Visibility = Visibility.Collapsed;
                }
                
                //보여주기 처리
                for (int j = 0; j < mInputMaxPageMod; j++)
                {
                    mInputButton[j].Content = (j + 1 + mCurInputStartup).ToString();

                    if (1 == mSelectedInput[mCurInputStartup + j])
                    {
                        //선택된 한 페이지에서 보여줄 갯수만큼 색변경
                        mInputButton[j].Background = mBrSelected;
                    }
                }

                //Collapsed setting 완료
                bInputCollapsedSettingCompleteFlag = true;
            }

            //Collapsed setting 되지 않은경우
            if(false == bInputCollapsedSettingCompleteFlag)
            {
                //보여주기 처리
                for (int i = 0; i < InputMaxPageCeil; i++)
                {
                    mInputButton[InputButtonStartup + i].Visibility = Visibility.Visible;
                }

                //한페이지의 두드릴수 있는 버튼 갯수
                for (int j = 0; j < 100; j++)
                {
                    mInputButton[j].Content = (j + 1 + mCurInputStartup).ToString();

                    if (1 == mSelectedInput[mCurInputStartup + j])
                    {
                        //선택된 한 페이지에서 보여줄 갯수만큼 색변경
                        mInputButton[j].Background = mBrSelected;
                    }
                }
            }
        }

        //출력포트 UI 선택 초기화
        public void ResetSelectedOutputUi()
        {
            for (int i = 0; i < 100; i++)
            {
                //Output Button 초기화
                mOutputButton[i].Background = mBrNonSelected;
            }
        }

        //출력포트 선택여부 초기화
        public void ResetOutputSelected()
        {
            int IO_Count = mMainWindow.mIO_Count;

            for (int i = 0; i < IO_Count; i++)
            {
                //출력포트 선택여부 초기화
                mSelectedOutput[i] = 0;
            }

            //선택된 출력포트 갯수 초기화
            mSelectedOutputCount = 0;
        }

        //Output UI 페이지 변경 요청
        public void SetOutputUiByPageChange()
        {
            //선택된 포트 UI 먼저 초기화
            ResetSelectedOutputUi();

            //Page 번호에 따른 시작번호 업데이트된 번호로 업데이트
            mCurOutputStartup = (mCurOutputPage-1) * 100;

            //마지막 페이지에서 숨길 버튼 갯수
            int OutputMaxPageCeil = 100 - mOutputMaxPageMod;

            //버튼 시작 인덱스
            int OutputButtonStartup = mOutputMaxPageMod;

            //Collapsed setting 완료 여부
            bool bOutputCollapsedSettingCompleteFlag = false;

            //Output UI Visible, Collapsed 할당
            if (mOutputMaxPage == mCurOutputPage && 0 != mOutputMaxPageMod)
            {
                //숨기기 처리
                for (int i = 0; i < OutputMaxPageCeil; i++)
                {
                    mOutputButton[OutputButtonStartup + i].Visibility = Visibility.Collapsed;
                }

                //보여주기 처리
                for (int j = 0; j < mOutputMaxPageMod; j++)
                {
                    mOutputButton[j].Content = (j + 1 + mCurOutputStartup).ToString();

                    if (1 == mSelectedOutput[mCurOutputStartup + j])
                    {
                        //선택된 한 페이지에서 보여줄 갯수만큼 색변경
                        mOutputButton[j].Background = mBrSelected;
                    }
                }

                //Collapsed setting 완료
                bOutputCollapsedSettingCompleteFlag = true;
            }
            
            //Collapsed setting 되지 않은경우
            if (false == bOutputCollapsedSettingCompleteFlag)
            {
                //보여주기 처리
                for (int i = 0; i < OutputMaxPageCeil; i++)
                {
                    mOutputButton[OutputButtonStartup + i].Visibility = Visibility.Visible;
                }

                //한페이지의 두드릴수 있는 버튼 갯수
                for (int j = 0; j < 100; j++)
                {
                    mOutputButton[j].Content = (j + 1 + mCurOutputStartup).ToString();

                    if (1 == mSelectedOutput[mCurOutputStartup + j])
                    {
                        //선택된 한 페이지에서 보여줄 갯수만큼 색변경
                        mOutputButton[j].Background = mBrSelected;
                    }
                }
            }
        }
    }
}
