/*
 * Drives a firmware upload to a device from a progress window. InitFirmwareUpgrade starts a
 * BackgroundWorker whose DoWork loop polls mStepFlag every 10 ms. Step 0 sends a PROGRAM command
 * with the file name and size, each step 22 sends the next 1 KB block, step 66 waits for the
 * device to restart and reconnects over TCP, and step 88 aborts. After each action the worker sets
 * mStepFlag to 99 and idles until the flag is changed from outside the worker, so the device's
 * answers pace the transfer. ProgressChanged and Completed run on the UI thread to update the bar,
 * text and Close button.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Net.Sockets;

namespace CyroNex
{
    /// <summary>
    /// FirmwareUpgradeWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FirmwareUpgradeWindow : Window
    {
        #region 전역 변수 선언
        /// <summary>
        /// Must be assigned before InitFirmwareUpgrade, because the worker logs and sends all
        /// device data through it.
        /// </summary>
        public MainWindow mMainWindow = null;

        /// <summary>
        /// Opened as the data stream and measured in step 0, so it must name an existing file;
        /// otherwise the FileStream constructor throws and Worker_Completed takes its failure
        /// branch.
        /// </summary>
        public string mFirmwareFilePath;

        /// <summary>
        /// Replaced with a new worker on each InitFirmwareUpgrade call, so handlers never stack on
        /// a reused instance.
        /// </summary>
        private BackgroundWorker mWorker = null;

        /// <summary>
        /// Shared between the worker thread and whoever answers the device. The values 0, 22, 66
        /// and 88 trigger actions, and 99, set by the worker after each action, makes it wait.
        /// </summary>
        public int mStepFlag;
        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////
        #region 초기화화 함수
        //***************************************** 초기 펌웨어 정보 ******************************************//
        public FirmwareUpgradeWindow()
        {
            this.InitializeComponent();

            this.InitControls();
        }
        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////
        #region Window 이벤트 함수
        //***************************************** Window 로드 ******************************************//
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        //***************************************** Cancel버튼 클릭 이벤트 ******************************************//
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }
        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////
        #region Control
        //***************************************** 초기화 ******************************************//
        public void InitControls()
        {
            mStepFlag = 0;

            // The Close button stays disabled until Worker_Completed enables it, so this button
            // can't close the window mid-transfer.
            CloseButton.IsEnabled = false;

            StatusText.Text = "Preparing firmware upgrade.";

            StatusProgress.Value = 0;
        }

        //***************************************** 펌웨어 업그레이드 초기화 함수 ******************************************//
        public void InitFirmwareUpgrade()
        {
            // mMainWindow and mFirmwareFilePath must be set before this call.
            mMainWindow.LogWrite("FrimUp - Init");

            mStepFlag = 0;

            //취소버튼 비활성화
            CloseButton.IsEnabled = false;

            //상태 텍스트 업데이트
            StatusText.Text = "Preparing firmware upgrade.";

            //Progress Bar 초기화
            StatusProgress.Value = 0;

            mWorker = new BackgroundWorker();
            mWorker.WorkerReportsProgress = true;
            mWorker.WorkerSupportsCancellation = true;
            mWorker.DoWork += new DoWorkEventHandler(this.Worker_DoWork);
            mWorker.ProgressChanged += new ProgressChangedEventHandler(this.Worker_ProgressChanged);
            mWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.Worker_Completed);
            mWorker.RunWorkerAsync();
        }
        //***************************************** 상태프로그래스 변경 함수 ******************************************//
        public void SetStatusProgress(int nPercent)
        {
            // This sets a WPF control directly, so it must run on the UI thread; the worker
            // updates the bar through ReportProgress instead.
            StatusProgress.Value = nPercent;
        }

        //***************************************** 상태텍스트 변경 함수 ******************************************//
        public void SetStatusText(string strText)
        {
            StatusText.Text = strText;
        }

        //***************************************** 바이트를 킬로바이트로 변환 함수 ******************************************// 
        public decimal ConvertByteToKByte(long bytes)
        {
            // Decimal division keeps the fraction, so the Ceiling in step 0 counts a partial
            // block; 2500 bytes gives 2.44140625, which rounds up to 3 blocks.
            return bytes / 1024m;
        }

        #endregion

        //////////////////////////////////////////////////////////////////////////////////////////
        #region Override Functions
        //***************************************** Worker Completed ******************************************//
        public void Worker_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            // Step 88 sets e.Cancel and so ends here, as does a pending cancellation request; an
            // exception thrown inside DoWork ends in the Error branch.
            if (e.Cancelled)
            {
                ///업그레이드 취소
                StatusText.Text = "Firmware upgrade cancelled.";

                //닫기버튼 활성화
                CloseButton.IsEnabled = true;
            }
            else if (null != e.Error)
            {
                StatusText.Text = "Firmware upgrade failed.";

                //닫기버튼 활성화
                CloseButton.IsEnabled = true;
            }
            else
            {
                StatusText.Text = "Firmware upgrade completed.";

                //닫기버튼 활성화
                CloseButton.IsEnabled = true;
            }

            // Cleared on every outcome, after the Close button has been enabled.
            mMainWindow.mFirmUpFlag = false;
        }

        //***************************************** Worker Process Changed ******************************************//
        public void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int percent = e.ProgressPercentage;

            StatusProgress.Value = percent;

            // 98 comes from step 66 or from the last blocks of a transfer; 0 and 100 leave the
            // text as it is, so the text set by Worker_Completed is what remains at the end.
            if (98 == percent)
            {
                StatusText.Text = "Finalizing firmware upgrade.";
            }

            if (0 < percent && 98 > percent)
            {
                StatusText.Text = "Firmware data is being transferred to the device.";
            }
        }

        //***************************************** Worker Do Work ******************************************//
        public void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            mMainWindow.LogWrite("F_Worker Begin");

            BackgroundWorker worker = sender as BackgroundWorker;
            
            // Counts the blocks already sent in full; when it equals nTotalKbSize, the next step
            // 22 sends the final padded block.
            int nTotalKbSize = 0;

            int nKbCnt = 1;

            int nTotalByteSize = 0;

            // Kept open across steps, so each ReadBytes continues where the last one stopped; it
            // is closed on cancellation, in step 66 and in step 88.
            BinaryReader srFirmwareReader = new BinaryReader(new FileStream(mFirmwareFilePath, FileMode.Open, FileAccess.Read));

            // Transfer progress is scaled to 0–98, leaving 98 and 100 for the finishing steps.
            float fStatusUnitSize = 0;

            float fStatusProgress = 0;

            #region 진행율 계산 
            while (true)
                {
                    if (worker.CancellationPending)
                    {
                        srFirmwareReader.Close();
                        e.Cancel = true;
                        return;
                    }

                    //확인을 위한 딜레이 (수정금지)
                    Thread.Sleep(10);

                    //******************************** 0단계 ********************************//
                    if (0 == mStepFlag)
                {
                    mMainWindow.LogWrite("F_Worker Step - 0");

                    //////파일명 가져옴
                    string FileName = Path.GetFileNameWithoutExtension(mFirmwareFilePath);

                    //////파일크기 가져옴

                    FileInfo file = new FileInfo(mFirmwareFilePath);

                    ////// 킬로바이트 사이즈 얻기
                    nTotalKbSize = (int)Math.Ceiling(ConvertByteToKByte(file.Length));

                    //////바이트 사이즈 얻기
                    nTotalByteSize = (int)file.Length;

                    //////1Kb건당 업데이트할 진행율
                    fStatusUnitSize = 98 / (float)nTotalKbSize;

                    //////진행율을 위한 초기화
                    fStatusProgress = 0;
                    
                    /////커맨드 조합
                    string strCommand = "*999PROGRAM\"";
                    // For a file fw.bin of 2500 bytes, the finished command is
                    // *999PROGRAM"fw""2500"!\r: the name without extension, then the byte count,
                    // each in quotes.
                    strCommand += FileName;
                    strCommand += "\"";

                    strCommand += "\"";
                    strCommand += nTotalByteSize.ToString();
                    strCommand += "\"";

                    strCommand += "!\r";

                    //수신 플래그(펌웨어 업그레이드)
                    mStepFlag = 99;

                    // The flag is set to 99 before sending, so an answer that arrives right after
                    // the send is not overwritten by the worker.
                    mMainWindow.SendDataToDevice(strCommand);
                }
                //******************************** 22단계 ********************************//
                else if (22 == mStepFlag)
                {
                    mMainWindow.LogWrite("F_Worker Step - 22");

                    //수신 플래그(펌웨어 업그레이드)
                    mStepFlag = 99;

                    ///진행율 업데이트
                    fStatusProgress += fStatusUnitSize;

                    // With 2500 bytes there are 3 blocks and a unit of about 32.67. The first two
                    // passes send full 1024-byte blocks and report 32 and 65. The third finds
                    // nKbCnt == 3, reads the last 452 bytes and pads them to 1024 with 0xFF, so
                    // the device always receives 1024-byte blocks.
                    if (nKbCnt == nTotalKbSize)
                    {
                        ///총파일 크기를 K단위로 나눴을 때 나머지 남음.
                        ///남은 데이터 수신 후  문자 255(0xFF) 를 부족한 나머지 수만큼 보낸다.
                        byte[] byteData = srFirmwareReader.ReadBytes(1024);

                        //1024바이트로 초기화, 문자 255로
                        byte[] remainArray = Enumerable.Repeat<byte>(0xFF, 1024).ToArray();

                        //앞에 데이터를 붙혀준다.
                        Array.Copy(byteData, remainArray, byteData.Length);

                        //장비에 전송
                        mMainWindow.SendByteToDevice(remainArray);
                    }
                    else
                    {
                        //Stream에서 1KB 읽어옴
                        byte[] byteData = srFirmwareReader.ReadBytes(1024);
                        // A full 1024 bytes is read here, since nKbCnt below the total means at
                        // least that many bytes remain.
                        mMainWindow.SendByteToDevice(byteData);

                        ////전송하고 카운트 업
                        nKbCnt++;
                    }

                    // The cast truncates, so the bar can show one less than the running total.
                    worker.ReportProgress((int)fStatusProgress);
                }
                //******************************** 66단계 ********************************//
                else if (66 == mStepFlag)
                {
                    mMainWindow.LogWrite("F_Worker Step - 66");

                    //수신 플래그(펌웨어 업그레이드)
                    mStepFlag = 99;

                    // Shows the finalizing text before the five-second restart wait.
                    worker.ReportProgress(98);

                    //장비 재시작 대기시간, 5초
                    Thread.Sleep(5000);

                    //StandBy화면 연결을 위해 UI Thread에 처리
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        //TCP
                        if (1 == mMainWindow.mManagerSettingsControl.mConnectedType)
                        {
                            // Runs on the UI thread, so the one-second sleep there blocks the UI
                            // between InitSocketObject and InitCommByConnectedType; only
                            // connection type 1 reconnects.
                            mMainWindow.mFirmUpConnFlag = true;
                            mMainWindow.InitSocketObject();
                            Thread.Sleep(1000);
                            mMainWindow.InitCommByConnectedType();
                        }
                    }));

                    //펌웨어 스트림 닫음
                    srFirmwareReader.Close();

                    // Ends without setting e.Cancel, so Completed reports success even though the
                    // reconnection was only queued with BeginInvoke.
                    worker.ReportProgress(100);

                    break;
                }
                //******************************** 88단계 ********************************//
                else if (88 == mStepFlag)
                {
                    mMainWindow.LogWrite("F_Worker Step - 88");

                    //수신 플래그(펌웨어 업그레이드)
                    mStepFlag = 99;

                    //펌웨어 스트림 닫음
                    srFirmwareReader.Close();

                    // The bar fills to 100 before the cancel flag is set, so Completed shows the
                    // cancelled text over a full bar.
                    worker.ReportProgress(100);

                    //취소
                    e.Cancel = true;

                    break;
                }
            }
            #endregion
        }
        #endregion

    }

}
