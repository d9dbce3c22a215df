/*
 * Runs the main window of a desktop manager for a device that routes numbered inputs to numbered
 * outputs, reachable over TCP or a serial port. Startup goes in this order: a single-instance
 * mutex, a license file tied to this machine, settings loaded from ManagerSetting.xml, a logon
 * dialog, and then a background thread that opens the chosen link. Commands go out as ASCII text
 * of the form "*999…!\r". Replies from the socket callback or the serial event are appended to
 * mStrReadBuffer under mLockObject, and a polling thread cuts them into "!\r"-framed packets.
 * PacketParsingProc stores parsed values in the shared arrays that the child tab controls read,
 * and it uses mPacketID as a step counter that chains the startup queries from the version request
 * through to the power-status reply.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;

namespace CyroNex
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Size of every per-preset array and the first dimension of both preset channel tables.
        /// Preset numbers from the device are 1-based and are stored at number minus one, so device
        /// presets 1..36 map to indexes 0..35.
        /// </summary>
        public const int PresetCount = 36;
        /// <summary>
        /// The file is resolved against the application base directory both when it is read in
        /// CheckAxisLicense and when it is written in SaveLef. It holds only the encrypted license
        /// text.
        /// </summary>
        private const string LicenseFileName = "Axis2.lef";
        /// <summary>
        /// GetLicenseKey turns this text into a 32-byte key. Its UTF-8 form must be no longer than
        /// 32 bytes, or Array.Copy there throws.
        /// </summary>
        private const string LicenseKeyText = "YOUR_LICENSE_KEY";
        /// <summary>
        /// GetLicenseIv uses the UTF-8 bytes of this text directly as the IV, so the text must
        /// encode to exactly one cipher block (16 bytes for Rijndael's default block size).
        /// </summary>
        private const string LicenseIvText = "YOUR_LICENSE_IV_";

        /// <summary>
        /// Holds 40 uppercase hex characters: the SHA-1 of the encrypted grouped ID built in
        /// GetWindowsIdEncHash. ValidLef reads it, and the constructor empties it as soon as the
        /// license check is done.
        /// </summary>
        public string mWindowIdEncHash;
        /// <summary>
        /// Holds the grouped ID that GetWindowsIdEncHash builds by appending characters to this
        /// field. Unlike mWindowIdEncHash, it is left in place after the license check.
        /// </summary>
        public string mWindowEncID;
        /// <summary>
        /// Indexed [preset - 1, output - 1]; each cell holds the input number routed to that output
        /// in that preset. It is reallocated with mIO_Count columns by InitAvPresetChannelStatus.
        /// </summary>
        public int[,] mVideoPresetChannelStatus;
        public int[,] mAudioPresetChannelStatus;
        /// <summary>
        /// One entry per port, holding 0..3 as mapped by PortStatusFromCode from the code the
        /// device reports.
        /// </summary>
        public int[] mInputPortStatus;
        public int[] mOutputPortStatus;
        /// <summary>
        /// These name arrays are replaced wholesale by SplitNames when a full list arrives, so
        /// their length follows the reply rather than mIO_Count.
        /// </summary>
        public string[] mStrVideoInputNames;
        public string[] mStrVideoOutputNames;
        public string[] mStrAudioInputNames;
        public string[] mStrAudioOutputNames;
        /// <summary>
        /// Live routing table: the index is output - 1 and the value is the input number currently
        /// sent to that output.
        /// </summary>
        public int[] mVideoChannelStatus;
        public int[] mAudioChannelStatus;
        /// <summary>
        /// Volume per output, filled from the AVO replies. SendAudioVolumeChange sends the value as
        /// two digits.
        /// </summary>
        public int[] mAudioMatrixVolumes;
        /// <summary>
        /// These five output-setting arrays are indexed by output - 1. InitOutputConfigStatus
        /// starts them at -1, except the test pattern array, which starts at 0.
        /// </summary>
        public int[] mOutputConfigHdmiAudioStatus;
        public int[] mOutputConfigHdmiModeStatus;
        public int[] mOutputConfigPowerSaveStatus;
        public int[] mOutputConfigVideoMuteStatus;
        public int[] mOutputConfigTestPatternStatus;
        public string mStrVersion;
        /// <summary>
        /// Used to build the reply prefix "*NNN", padded to three digits. It stays 0 until the
        /// device answers the product ID query, so prefixed replies are matched against "*000"
        /// until then.
        /// </summary>
        public int mProductID;
        /// <summary>
        /// Step counter for the chained startup queries. Values 99..127 each name the reply being
        /// awaited, 0 means idle, and 301/302 route preset-name lists to the preset-save window.
        /// The Send* methods and AdvanceSequence move it forward.
        /// </summary>
        public int mPacketID;
        /// <summary>
        /// Number of ports, parsed from the version reply by VersionPacketProc. It sizes all
        /// per-port arrays and fixes how many fields the "all ports" commands write.
        /// </summary>
        public int mIO_Count;
        public XmlDocument mManagerSettingXmlDoc;
        public string mStrManagerSettingXmlPath;
        /// <summary>
        /// True only while the TCP socket is connected. IsDeviceConnected combines it with
        /// mRs232Open.
        /// </summary>
        public bool mConnect;
        public Socket mClientSocket;
        public AsyncCallback mFnReceiveHandler;
        public AsyncCallback mFnSendHandler;
        /// <summary>
        /// Set to true just before the serial port is opened and cleared if Open fails or the port
        /// is closed.
        /// </summary>
        private bool mRs232Open;
        /// <summary>
        /// Points at the bytes of the most recent BeginSend. Every send replaces it under
        /// mLockObjectDataSend.
        /// </summary>
        public byte[] mSendBuffer;
        public byte[] mRecvBuffer;
        public Thread mThreadDataProc;
        /// <summary>
        /// Receive accumulator written by both transport callbacks and consumed by
        /// Thread_ResponseDataProc. Every access goes through mLockObject.
        /// </summary>
        public string mStrReadBuffer;
        /// <summary>
        /// Stop flag for the packet thread: it keeps looping while this is false. Window_Unloaded
        /// sets it to true.
        /// </summary>
        public bool mbDataThreadFlag;
        public Thread mThreadInitComm;
        public Thread mThreadKeepAliveProc;
        /// <summary>
        /// Stop flag for the keep-alive thread, with the same inverted sense as mbDataThreadFlag.
        /// </summary>
        public bool mbKeepAliveThreadFlag;
        public SolidColorBrush mBrTransparent;
        public SolidColorBrush mBrSelected;
        /// <summary>
        /// Hash codes of the logon ID and password, stored as decimal strings in the auth node.
        /// LoadConfig gives them to LogonWindow before the logon dialog opens.
        /// </summary>
        public int mHashID;
        public int mHashPW;
        /// <summary>
        /// While set, Thread_KeepAliveProc keeps resetting its counter, so no keep-alive is sent.
        /// </summary>
        public bool mFirmUpFlag;
        /// <summary>
        /// When the version reply arrives with this set, the flag is cleared and the current tab is
        /// kept instead of switching to the first tab.
        /// </summary>
        public bool mFirmUpConnFlag;
        /// <summary>
        /// Named mutex held for the life of the process so that a second start finds it owned. It
        /// is closed in Window_Unloaded.
        /// </summary>
        private Mutex mMutex;
        public string mLogPath;

        public string[] mStrVideoPresetNames = new string[PresetCount];
        public string[] mStrAudioPresetNames = new string[PresetCount];
        public bool[] mVideoPresetResFlag = new bool[PresetCount];
        public bool[] mAudioPresetResFlag = new bool[PresetCount];
        private SerialPort mRs232Port = new SerialPort();
        private string mRs232RecvData = string.Empty;
        /// <summary>
        /// Guards mStrReadBuffer between the receive callbacks, ChangeManagerSettings and the
        /// packet thread.
        /// </summary>
        private object mLockObject = new object();
        /// <summary>
        /// Serializes writes to the socket and the serial port, so commands from the UI, the packet
        /// thread and the keep-alive thread do not interleave.
        /// </summary>
        private object mLockObjectDataSend = new object();
        /// <summary>
        /// Button n selects MainTab item n. Index 6 is the Manager Settings tab, which is never
        /// disabled.
        /// </summary>
        public Button[] mMainTabButtons = new Button[7];
        /// <summary>
        /// The child windows and controls are created together with this window. InitControls gives
        /// most of them a back-reference through their mMainWindow field.
        /// </summary>
        public LogonWindow mLogonWindow = new LogonWindow();
        public ChannelInfoWindow mChannelInfoWindow = new ChannelInfoWindow();
        public CreateWindow mCreateWindowControl = new CreateWindow();
        public ManagerSettings mManagerSettingsControl = new ManagerSettings();
        public PresetWindow mPresetWindowControl = new PresetWindow();
        public EdidWindow mEdidWindowControl = new EdidWindow();
        public SettingsWindow mSettingsWindowControl = new SettingsWindow();
        public InfoWindow mInfoWindowControl = new InfoWindow();
        public IoConfigWindow mIoConfigControl = new IoConfigWindow();
        /// <summary>
        /// When true, the constructor requires a valid license file, or a key entered in
        /// LicenseInfoWindow, before anything else is initialized.
        /// </summary>
        public bool mUserIdLicense_Use = true;

        /// <summary>
        /// The order matters. InitControls needs the named buttons created by InitializeComponent.
        /// LoadConfig needs the XML file that InitControls writes when it is missing. The logon
        /// dialog needs the hashes that LoadConfig reads. Only after logon is the connection thread
        /// started.
        /// </summary>
        public MainWindow()
        {
            if (!CheckSingleInstance())
            {
                // When another instance holds the mutex, the constructor stops here and leaves the
                // window uninitialized, after CheckSingleInstance has already asked the
                // application to shut down.
                return;
            }

            mSendBuffer = null;
            mRecvBuffer = null;
            // The receive and send callbacks are built once here and rebuilt whenever the link is
            // reset, such as in ChangeManagerSettings and InitSocketObject.
            mFnReceiveHandler = new AsyncCallback(SocketDataReceiveCallBack);
            mFnSendHandler = new AsyncCallback(SocketDataSendCallBack);

            if (mUserIdLicense_Use)
            {
                mWindowIdEncHash = "";
                // Computes the machine hash before the license file is checked, because ValidLef
                // compares the license code against it.
                GetWindowsIdEncHash();
                if (!CheckAxisLicense())
                {
                    Environment.Exit(0);
                }
                // The hash is only needed for the license check, so it is cleared right after the
                // check passes.
                mWindowIdEncHash = "";
            }

            InitializeComponent();
            InitLogFileDir();
            InitControls();
            LoadConfig();

            mLogonWindow.mIdHash = mHashID;
            mLogonWindow.mPwHash = mHashPW;
            // LogonWindow compares the entered credentials against the hashes passed in. Closing
            // the dialog with a false result ends the process before any connection is tried.
            if (mLogonWindow.ShowDialog() == false)
            {
                Environment.Exit(0);
            }

            mInfoWindowControl.AddEventLogList("Logon Success");
            // Starts the connection on a worker thread, so the UI does not wait on a TCP connect
            // or a serial open.
            InitCommByConnectedType();
        }

        /// <summary>
        /// Returns false when the mutex cannot be created or is already owned, and in both cases
        /// asks the WPF application to shut down.
        /// </summary>
        public bool CheckSingleInstance()
        {
            bool isSingle = true;
            try
            {
                mMutex = new Mutex(false, "onlyone_mutex_CyroNex");
            }
            catch (Exception)
            {
                isSingle = false;
                Application.Current.Shutdown();
            }

            // A zero timeout makes WaitOne return at once. False means another process owns the
            // mutex, and true means this process now owns it.
            if (!mMutex.WaitOne(0, false))
            {
                isSingle = false;
                Application.Current.Shutdown();
            }
            return isSingle;
        }

        /// <summary>
        /// The tab items are built here rather than in the constructor. The keep-alive thread
        /// starts once the window has loaded and runs for the rest of the process.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            InitMainTabItems();
            mThreadKeepAliveProc = new Thread(new ThreadStart(Thread_KeepAliveProc));
            mThreadKeepAliveProc.Start();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Both worker loops treat true as stop.
            mbDataThreadFlag = true;
            mbKeepAliveThreadFlag = true;
            if (mConnect)
            {
                mClientSocket.Close();
            }
            if (mRs232Open)
            {
                mRs232Port.Close();
            }
            mMutex.Close();
            // Killing the process also ends the foreground worker threads started with new Thread.
            // Those threads would otherwise keep the process alive after the window goes away.
            Process.GetCurrentProcess().Kill();
        }

        public string GetMacAddress()
        {
            // Takes the first interface in the order the OS lists them. The PhysicalAddress text
            // is the bytes as hex digits with no separators.
            return NetworkInterface.GetAllNetworkInterfaces()[0].GetPhysicalAddress().ToString();
        }

        /// <summary>
        /// Runs a WMI query and joins the SerialNumber of every returned operating-system object
        /// into one string. The result is empty if none are returned.
        /// </summary>
        public string GetWindowID()
        {
            string serial = string.Empty;
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_OperatingSystem");
            foreach (ManagementObject item in searcher.Get())
            {
                serial += item["SerialNumber"].ToString();
            }
            return serial;
        }

        /// <summary>
        /// Same pattern as GetWindowID, applied to the Win32_BaseBoard class.
        /// </summary>
        public string GetMotherBoardID()
        {
            string serial = string.Empty;
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_BaseBoard");
            foreach (ManagementObject item in searcher.Get())
            {
                serial += item["SerialNumber"].ToString();
            }
            return serial;
        }

        /// <summary>
        /// Returns the 20-byte SHA-1 digest as 40 uppercase hex characters, two per byte through
        /// the "X2" format. The license code offsets used in GetWindowsIdEncHash and ValidLef all
        /// fall inside these 40 characters.
        /// </summary>
        private static string GetSha1HashFromByte(byte[] input)
        {
            using (SHA1Managed sha1 = new SHA1Managed())
            {
                byte[] hash = sha1.ComputeHash(input);
                StringBuilder builder = new StringBuilder(hash.Length * 2);
                foreach (byte value in hash)
                {
                    builder.Append(value.ToString("X2"));
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// Encrypts the UTF-8 text with Rijndael, using the library's default mode and padding, and
        /// returns the raw ciphertext. Null or empty text, key or IV throws ArgumentNullException.
        /// </summary>
        private static byte[] EncryptStringToBytes(string plainText, byte[] Key, byte[] IV)
        {
            if (plainText == null || plainText.Length <= 0)
            {
                throw new ArgumentNullException("plainText");
            }
            if (Key == null || Key.Length == 0)
            {
                throw new ArgumentNullException("Key");
            }
            if (IV == null || IV.Length == 0)
            {
                throw new ArgumentNullException("IV");
            }

            using (RijndaelManaged rijndael = new RijndaelManaged())
            {
                rijndael.Key = Key;
                rijndael.IV = IV;
                ICryptoTransform encryptor = rijndael.CreateEncryptor(rijndael.Key, rijndael.IV);
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        // The writer must be disposed before ToArray. Disposing it flushes and
                        // closes the CryptoStream, which writes the final padded block. Reading
                        // the MemoryStream earlier would miss that block.
                        using (StreamWriter writer = new StreamWriter(cryptoStream))
                        {
                            writer.Write(plainText);
                        }
                        return memoryStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// The inverse of EncryptStringToBytes with the same key and IV. A ciphertext made with a
        /// different key or IV normally fails with a CryptographicException during the padding
        /// check.
        /// </summary>
        private static string DecryptStringFromBytes(byte[] cipherText, byte[] Key, byte[] IV)
        {
            if (cipherText == null || cipherText.Length == 0)
            {
                throw new ArgumentNullException("cipherText");
            }
            if (Key == null || Key.Length == 0)
            {
                throw new ArgumentNullException("Key");
            }
            if (IV == null || IV.Length == 0)
            {
                throw new ArgumentNullException("IV");
            }

            using (RijndaelManaged rijndael = new RijndaelManaged())
            {
                rijndael.Key = Key;
                rijndael.IV = IV;
                ICryptoTransform decryptor = rijndael.CreateDecryptor(rijndael.Key, rijndael.IV);
                using (MemoryStream memoryStream = new MemoryStream(cipherText))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader reader = new StreamReader(cryptoStream))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the key text into a zero-filled 32-byte buffer, giving a 256-bit Rijndael key.
        /// Shorter text leaves the trailing bytes at zero.
        /// </summary>
        private static byte[] GetLicenseKey()
        {
            byte[] key = new byte[32];
            byte[] keyText = Encoding.UTF8.GetBytes(LicenseKeyText);
            Array.Copy(keyText, key, keyText.Length);
            return key;
        }

        private static byte[] GetLicenseIv()
        {
            return Encoding.UTF8.GetBytes(LicenseIvText);
        }

        /// <summary>
        /// Derives the machine hash in two rounds. First the MAC text is encrypted and SHA-1
        /// hashed. Then selected characters of that hash form a grouped ID, and the ID is encrypted
        /// and hashed again into mWindowIdEncHash.
        /// </summary>
        private void GetWindowsIdEncHash()
        {
            string macAddress = GetMacAddress();
            byte[] key = GetLicenseKey();
            byte[] iv = GetLicenseIv();
            byte[] encrypted = EncryptStringToBytes(macAddress, key, iv);
            mWindowIdEncHash = GetSha1HashFromByte(encrypted);

            int groupLength = 0;
            int taken = 0;
            // The loop reads hash characters at even indexes 2, 4, 6 and so on. It stops after the
            // 17th character (index 34), because taken reaches 16 only on the 17th pass.
            for (int index = 2; index < 37; index += 2)
            {
                groupLength++;
                mWindowEncID += mWindowIdEncHash[index].ToString();
                // A dash is added after every fourth character while the ID is shorter than 16.
                // Traced: the lengths after characters 4, 8 and 12 are 4, 9 and 14, so dashes
                // follow those three. After character 16 the length is 19, so no dash is added,
                // and the 17th character joins the last group. The result is 4-4-4-5, or 20
                // characters.
                if (4 == groupLength && 16 > mWindowEncID.Length)
                {
                    mWindowEncID += "-";
                    groupLength = 0;
                }
                if (16 == taken)
                {
                    break;
                }
                taken++;
            }

            byte[] encryptedId = EncryptStringToBytes(mWindowEncID, key, iv);
            mWindowIdEncHash = GetSha1HashFromByte(encryptedId);
        }

        /// <summary>
        /// Encrypts the license text with the same key and IV that ValidLef decrypts with, and
        /// overwrites any existing file.
        /// </summary>
        public void SaveLef(string strKey)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + LicenseFileName;
            byte[] encrypted = EncryptStringToBytes(strKey, GetLicenseKey(), GetLicenseIv());
            File.WriteAllBytes(path, encrypted);
        }

        /// <summary>
        /// Decrypts the license and returns true only if the "MICX" header is present, the
        /// 12-character code matches this machine's hash, and any encoded month has not yet ended.
        /// It expects at least four dash-separated groups, with groups[1] at least 6 characters
        /// long and groups[2] and groups[3] at least 5.
        /// </summary>
        public bool ValidLef(byte[] LicEncBuffer)
        {
            bool valid = false;
            string license = DecryptStringFromBytes(LicEncBuffer, GetLicenseKey(), GetLicenseIv());
            if (0 < license.Length)
            {
                // The header is taken before the dashes and "MICX" are removed from the working
                // copy, so it is read from the text exactly as decrypted.
                string header = license.Substring(0, 4);
                string[] groups = license.Split('-');
                license = license.Replace("-", "");
                license = license.Replace("MICX", "");

                // The year is built from two characters of the stripped text: the byte of the
                // first character minus 70 gives tens, and the byte of the last minus 70 gives
                // units. For example, bytes 71 and 74 give 2000 + 1*10 + 4 = 2014.
                byte[] chars = Encoding.UTF8.GetBytes(license.Substring(0, 1));
                int year = chars[0] - 70;
                year *= 10;
                year += 2000;
                chars = Encoding.UTF8.GetBytes(license.Substring(license.Length - 1, 1));
                year += chars[0] - 70;

                // The month takes its tens digit from byte 73-offset of the fifth character of
                // groups[2], and its units digit from the sixth character of groups[1]. For
                // example, bytes 73 and 76 give 0*10 + 3 = 3.
                chars = Encoding.UTF8.GetBytes(groups[2].Substring(4, 1));
                int month = chars[0] - 73;
                month *= 10;
                chars = Encoding.UTF8.GetBytes(groups[1].Substring(5, 1));
                month += chars[0] - 73;

                // The first four characters of groups 1 to 3 are joined into the 12-character code
                // that is compared against the machine hash. The date characters read above sit
                // after those four and are excluded.
                groups[1] = groups[1].Substring(0, 4);
                groups[2] = groups[2].Substring(0, 4);
                groups[3] = groups[3].Substring(0, 4);
                string code = groups[1] + groups[2] + groups[3];

                if (header == "MICX")
                {
                    int position = 0;
                    // Compares the code with the hash at indexes 3, 6, …, 36, which is 12
                    // positions for 12 code characters. Every position must match. The first
                    // mismatch breaks out with valid false.
                    for (int index = 3; index < 37; index += 3)
                    {
                        if (code[position] != mWindowIdEncHash[index])
                        {
                            valid = false;
                            break;
                        }
                        valid = true;
                        position++;
                    }
                }

                // Year 2000 with month 0 skips the date test. Any other pair makes the license
                // expire on the first day of the following month. For example, year 2014 and month
                // 3 gives an expiry of 1 April 2014, and the check fails from that date on.
                if (valid && (2000 != year || 0 != month))
                {
                    DateTime start = new DateTime(year, month, 1);
                    DateTime expiry = start.AddMonths(1);
                    if (0 <= DateTime.Compare(DateTime.Now.Date, expiry))
                    {
                        valid = false;
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// Returns true when the stored file passes ValidLef. Otherwise it opens LicenseInfoWindow
        /// and, if that dialog is confirmed, saves the entered key as the new file and returns
        /// true. The saved key is first validated by ValidLef on the next start.
        /// </summary>
        public bool CheckAxisLicense()
        {
            bool licensed = false;
            bool validFile = false;
            string path = AppDomain.CurrentDomain.BaseDirectory + LicenseFileName;
            if (new FileInfo(path).Exists)
            {
                byte[] buffer = File.ReadAllBytes(path);
                validFile = ValidLef(buffer);
            }

            if (validFile)
            {
                licensed = true;
            }
            else
            {
                LicenseInfoWindow licenseWindow = new LicenseInfoWindow();
                licenseWindow.mMainWindow = this;
                if (licenseWindow.ShowDialog() == false)
                {
                    // Cancelling the license dialog ends the process, so the constructor never
                    // runs past a failed check.
                    Environment.Exit(0);
                }
                else
                {
                    SaveLef(licenseWindow.Edit_LicenseKey.Text);
                    licensed = true;
                }
            }
            return licensed;
        }

        /// <summary>
        /// Resets the counters and flags, wires the tab buttons and child back-references, and
        /// creates ManagerSetting.xml with default values when the file is missing. It must run
        /// after InitializeComponent, because it reads the named buttons.
        /// </summary>
        public void InitControls()
        {
            mProductID = 0;
            mPacketID = 0;
            mIO_Count = 0;
            mStrReadBuffer = "";
            mbDataThreadFlag = false;
            mRs232Open = false;
            mbKeepAliveThreadFlag = false;
            mBrTransparent = new SolidColorBrush(Colors.Transparent);
            mBrSelected = new SolidColorBrush(Color.FromArgb(255, 0, 122, 204));

            for (int index = 0; index < PresetCount; index++)
            {
                mStrVideoPresetNames[index] = "";
                mStrAudioPresetNames[index] = "";
                mVideoPresetResFlag[index] = false;
                mAudioPresetResFlag[index] = false;
            }

            // The order here must match the order of the tab items added in InitMainTabItems,
            // because a button's array index is used as the MainTab.SelectedIndex.
            mMainTabButtons[0] = CreateButton;
            mMainTabButtons[1] = PresetButton;
            mMainTabButtons[2] = EdidButton;
            mMainTabButtons[3] = SettingsButton;
            mMainTabButtons[4] = InfoButton;
            mMainTabButtons[5] = IoConfigButton;
            mMainTabButtons[6] = ManagerSettingsButton;
            for (int index = 0; index < 7; index++)
            {
                mMainTabButtons[index].Click += new RoutedEventHandler(MainTabButton_Click);
            }

            mCreateWindowControl.mMainWindow = this;
            mPresetWindowControl.mMainWindow = this;
            mEdidWindowControl.mMainWindow = this;
            mSettingsWindowControl.mMainWindow = this;
            mInfoWindowControl.mMainWindow = this;
            mIoConfigControl.mMainWindow = this;

            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            mStrManagerSettingXmlPath = baseDirectory + "ManagerSetting.xml";
            mManagerSettingXmlDoc = new XmlDocument();
            // An existing file is left untouched. LoadConfig then reads every attribute written
            // below, so a hand-edited file must keep all of them.
            if (!new FileInfo(mStrManagerSettingXmlPath).Exists)
            {
                XmlDeclaration declaration = mManagerSettingXmlDoc.CreateXmlDeclaration("1.0", null, null);
                declaration.Encoding = "UTF-8";
                declaration.Standalone = "yes";
                mManagerSettingXmlDoc.AppendChild(declaration);

                XmlNode settingsNode = mManagerSettingXmlDoc.CreateElement("settings");
                mManagerSettingXmlDoc.AppendChild(settingsNode);

                XmlNode commonNode = mManagerSettingXmlDoc.CreateElement("common");
                XmlAttribute applyAttribute = mManagerSettingXmlDoc.CreateAttribute("apply");
                applyAttribute.Value = "1";
                commonNode.Attributes.Append(applyAttribute);
                settingsNode.AppendChild(commonNode);

                // The default ID and password are both the hash code of the same text, so data1
                // and data2 start out equal. Any value set here is replaced by LoadConfig, which
                // reads the saved file back.
                mHashID = "admin".GetHashCode();
                mHashPW = "admin".GetHashCode();
                string defaultHash = mHashID.ToString();
                XmlNode authNode = mManagerSettingXmlDoc.CreateElement("auth");
                XmlAttribute idAttribute = mManagerSettingXmlDoc.CreateAttribute("data1");
                idAttribute.Value = defaultHash;
                authNode.Attributes.Append(idAttribute);
                XmlAttribute passwordAttribute = mManagerSettingXmlDoc.CreateAttribute("data2");
                passwordAttribute.Value = defaultHash;
                authNode.Attributes.Append(passwordAttribute);
                settingsNode.AppendChild(authNode);

                XmlNode connectionNode = mManagerSettingXmlDoc.CreateElement("connection");
                XmlAttribute typeAttribute = mManagerSettingXmlDoc.CreateAttribute("type");
                // A connection type of 0 matches neither 1 (TCP) nor 2 (serial) in
                // Thread_InitComm, so a fresh settings file opens no link until the user picks
                // one.
                typeAttribute.Value = "0";
                connectionNode.Attributes.Append(typeAttribute);
                settingsNode.AppendChild(connectionNode);

                XmlNode tcpNode = mManagerSettingXmlDoc.CreateElement("tcp");
                XmlAttribute ipAttribute = mManagerSettingXmlDoc.CreateAttribute("ip");
                ipAttribute.Value = "";
                tcpNode.Attributes.Append(ipAttribute);
                XmlAttribute tcpPortAttribute = mManagerSettingXmlDoc.CreateAttribute("port");
                // Port 23 is the standard Telnet port. The tcp node sits inside the connection
                // node, which is where LoadConfig and SaveConfig look for it.
                tcpPortAttribute.Value = "23";
                tcpNode.Attributes.Append(tcpPortAttribute);
                connectionNode.AppendChild(tcpNode);

                XmlNode rs232Node = mManagerSettingXmlDoc.CreateElement("rs232");
                XmlAttribute comPortAttribute = mManagerSettingXmlDoc.CreateAttribute("port");
                comPortAttribute.Value = "0";
                XmlAttribute baudrateAttribute = mManagerSettingXmlDoc.CreateAttribute("baudrate");
                baudrateAttribute.Value = "0";
                XmlAttribute databitsAttribute = mManagerSettingXmlDoc.CreateAttribute("databits");
                databitsAttribute.Value = "0";
                XmlAttribute paritybitAttribute = mManagerSettingXmlDoc.CreateAttribute("paritybit");
                paritybitAttribute.Value = "0";
                XmlAttribute stopbitAttribute = mManagerSettingXmlDoc.CreateAttribute("stopbit");
                stopbitAttribute.Value = "0";
                rs232Node.Attributes.Append(comPortAttribute);
                rs232Node.Attributes.Append(baudrateAttribute);
                rs232Node.Attributes.Append(databitsAttribute);
                rs232Node.Attributes.Append(paritybitAttribute);
                rs232Node.Attributes.Append(stopbitAttribute);
                connectionNode.AppendChild(rs232Node);

                mManagerSettingXmlDoc.Save(mStrManagerSettingXmlPath);
            }

            mConnect = false;
            mClientSocket = null;
            mThreadInitComm = null;
            mFirmUpFlag = false;
            mFirmUpConnFlag = false;
        }

        /// <summary>
        /// Reads the settings file into the logon hashes, CreateWindow's apply mode and
        /// ManagerSettings' connection fields, then refreshes the ManagerSettings UI. Each value is
        /// read with int.Parse, so a missing or non-numeric attribute throws.
        /// </summary>
        public void LoadConfig()
        {
            mManagerSettingXmlDoc.Load(mStrManagerSettingXmlPath);
            XmlNode settingsNode = mManagerSettingXmlDoc.SelectSingleNode("settings");

            XmlNode commonNode = settingsNode.SelectSingleNode("common");
            mCreateWindowControl.mUseApply = int.Parse(commonNode.Attributes["apply"].Value);

            XmlNode authNode = settingsNode.SelectSingleNode("auth");
            mHashID = int.Parse(authNode.Attributes["data1"].Value);
            mHashPW = int.Parse(authNode.Attributes["data2"].Value);

            XmlNode connectionNode = settingsNode.SelectSingleNode("connection");
            mManagerSettingsControl.mConnectedType = int.Parse(connectionNode.Attributes["type"].Value);

            XmlNode tcpNode = connectionNode.SelectSingleNode("tcp");
            mManagerSettingsControl.mDeviceIP = tcpNode.Attributes["ip"].Value;
            mManagerSettingsControl.mTcpPort = int.Parse(tcpNode.Attributes["port"].Value);

            XmlNode rs232Node = connectionNode.SelectSingleNode("rs232");
            mManagerSettingsControl.mComPort = int.Parse(rs232Node.Attributes["port"].Value);
            mManagerSettingsControl.mBaudrate = int.Parse(rs232Node.Attributes["baudrate"].Value);
            mManagerSettingsControl.mDatabits = int.Parse(rs232Node.Attributes["databits"].Value);
            mManagerSettingsControl.mParitybit = int.Parse(rs232Node.Attributes["paritybit"].Value);
            mManagerSettingsControl.mStopbit = int.Parse(rs232Node.Attributes["stopbit"].Value);

            mManagerSettingsControl.InitUiBaseValue();
        }

        /// <summary>
        /// Reallocates both preset tables as PresetCount × mIO_Count, all zeros. It is called after
        /// the version reply sets mIO_Count, and again on a settings reset.
        /// </summary>
        public void InitAvPresetChannelStatus()
        {
            mVideoPresetChannelStatus = new int[PresetCount, mIO_Count];
            mAudioPresetChannelStatus = new int[PresetCount, mIO_Count];
            for (int preset = 0; preset < PresetCount; preset++)
            {
                for (int port = 0; port < mIO_Count; port++)
                {
                    mVideoPresetChannelStatus[preset, port] = 0;
                    mAudioPresetChannelStatus[preset, port] = 0;
                }
            }
        }

        /// <summary>
        /// Rebuilds the live routing tables for mIO_Count outputs, with every output set to input
        /// 0.
        /// </summary>
        public void InitAvChannelStatus()
        {
            mVideoChannelStatus = new int[mIO_Count];
            mAudioChannelStatus = new int[mIO_Count];
            for (int port = 0; port < mIO_Count; port++)
            {
                mVideoChannelStatus[port] = 0;
                mAudioChannelStatus[port] = 0;
            }
        }

        /// <summary>
        /// Rebuilds the port status and volume arrays for mIO_Count ports, all zero.
        /// </summary>
        public void InitInputOutputPortStatus()
        {
            mInputPortStatus = new int[mIO_Count];
            mOutputPortStatus = new int[mIO_Count];
            mAudioMatrixVolumes = new int[mIO_Count];
            for (int port = 0; port < mIO_Count; port++)
            {
                mInputPortStatus[port] = 0;
                mOutputPortStatus[port] = 0;
                mAudioMatrixVolumes[port] = 0;
            }
        }

        /// <summary>
        /// Allocates the name arrays, and CreateWindow's matching edit copies, for mIO_Count ports
        /// with empty names. SendAllVideoInputNameEdit compares the two sets, so they must have the
        /// same length.
        /// </summary>
        public void InputOutputName()
        {
            mStrVideoInputNames = new string[mIO_Count];
            mStrVideoOutputNames = new string[mIO_Count];
            mStrAudioInputNames = new string[mIO_Count];
            mStrAudioOutputNames = new string[mIO_Count];
            mCreateWindowControl.mStrVideoInputNamesTemp = new string[mIO_Count];
            mCreateWindowControl.mStrVideoOutputNamesTemp = new string[mIO_Count];
            mCreateWindowControl.mStrAudioInputNamesTemp = new string[mIO_Count];
            mCreateWindowControl.mStrAudioOutputNamesTemp = new string[mIO_Count];
            for (int port = 0; port < mIO_Count; port++)
            {
                mStrVideoInputNames[port] = "";
                mStrVideoOutputNames[port] = "";
                mStrAudioInputNames[port] = "";
                mStrAudioOutputNames[port] = "";
                mCreateWindowControl.mStrVideoInputNamesTemp[port] = "";
                mCreateWindowControl.mStrVideoOutputNamesTemp[port] = "";
                mCreateWindowControl.mStrAudioInputNamesTemp[port] = "";
                mCreateWindowControl.mStrAudioOutputNamesTemp[port] = "";
            }
        }

        /// <summary>
        /// Every port starts at -1 in the HDMI audio, HDMI mode, power save and video mute arrays,
        /// and at 0 in the test pattern array, until the device reports its values.
        /// </summary>
        public void InitOutputConfigStatus()
        {
            mOutputConfigHdmiAudioStatus = new int[mIO_Count];
            mOutputConfigHdmiModeStatus = new int[mIO_Count];
            mOutputConfigPowerSaveStatus = new int[mIO_Count];
            mOutputConfigVideoMuteStatus = new int[mIO_Count];
            mOutputConfigTestPatternStatus = new int[mIO_Count];
            for (int port = 0; port < mIO_Count; port++)
            {
                mOutputConfigHdmiAudioStatus[port] = -1;
                mOutputConfigHdmiModeStatus[port] = -1;
                mOutputConfigPowerSaveStatus[port] = -1;
                mOutputConfigVideoMuteStatus[port] = -1;
                mOutputConfigTestPatternStatus[port] = 0;
            }
        }

        /// <summary>
        /// Starts the chained startup query. Setting mPacketID to 99 makes ParseSequencePacket wait
        /// for the version reply, which sets mIO_Count and then sends the product ID request.
        /// </summary>
        public void SendVersionReq()
        {
            mPacketID = 99;
            SendDataToDevice("*999?VERSION!\r");
        }

        public void SendProductIDReq()
        {
            mPacketID = 100;
            SendDataToDevice("*999?SID!\r");
        }

        /// <summary>
        /// Pads the ID to at least two digits: "7" becomes "*999SID07!\r". This does not change
        /// mPacketID.
        /// </summary>
        public void SendProductIDSet(string strProductID)
        {
            string command = "*999SID";
            command += strProductID.PadLeft(2, '0');
            command += "!\r";
            SendDataToDevice(command);
        }

        /// <summary>
        /// Steps 101 to 108 of the startup chain each set their own mPacketID before sending, so
        /// ParseSequencePacket knows which reply comes next.
        /// </summary>
        public void SendAllInputStatusReq()
        {
            mPacketID = 101;
            SendDataToDevice("*999?#IALL!\r");
        }

        public void SendAllOutputStatusReq()
        {
            mPacketID = 102;
            SendDataToDevice("*999?#OALL!\r");
        }

        public void SendAllVideoInputNamesReq()
        {
            mPacketID = 103;
            SendDataToDevice("*999?VNIALL!\r");
        }

        public void SendAllVideoOutputNamesReq()
        {
            mPacketID = 104;
            SendDataToDevice("*999?VNOALL!\r");
        }

        public void SendAllAudioInputNamesReq()
        {
            mPacketID = 105;
            SendDataToDevice("*999?ANIALL!\r");
        }

        public void SendAllAudioOutputNamesReq()
        {
            mPacketID = 106;
            SendDataToDevice("*999?ANOALL!\r");
        }

        public void SendAllVideoChannelReq()
        {
            mPacketID = 107;
            SendDataToDevice("*999?VALLIO!\r");
        }

        public void SendAllAudioChannelReq()
        {
            mPacketID = 108;
            SendDataToDevice("*999?AALLIO!\r");
        }

        /// <summary>
        /// Unlike the steps above, these leave mPacketID alone. ParseSequencePacket sets 109 and
        /// 110 itself before calling them.
        /// </summary>
        public void SendAllVideoPresetNameReq()
        {
            SendDataToDevice("*999?PNVALL!\r");
        }

        public void SendAllAudioPresetNameReq()
        {
            SendDataToDevice("*999?PNAALL!\r");
        }

        /// <summary>
        /// The preset number is written as two digits and the name is placed in double quotes, so a
        /// name that contains a double quote would end the field early.
        /// </summary>
        public void SendVideoPresetNameAtReq(int nPresetNum, string strName)
        {
            SendDataToDevice("*999PNV" + string.Format("{0:D2}", nPresetNum) + "\"" + strName + "\"!\r");
        }

        public void SendAudioPresetNameAtReq(int nPresetNum, string strName)
        {
            SendDataToDevice("*999PNA" + string.Format("{0:D2}", nPresetNum) + "\"" + strName + "\"!\r");
        }

        /// <summary>
        /// Builds header + two-digit preset + "D", then one three-digit input per channel,
        /// separated by commas. For example, preset 5 with inputs {1,0,3,2} and mIO_Count 4 gives
        /// "*999PEV05D001,000,003,002!\r". A comma is added only while the count is below
        /// mIO_Count, so no separator follows the mIO_Count-th field.
        /// </summary>
        private string BuildPresetChannelCommand(string header, int nPresetNum, IEnumerable<int> channels)
        {
            string command = header + string.Format("{0:D2}", nPresetNum) + "D";
            int count = 0;
            foreach (int input in channels)
            {
                count++;
                command += string.Format("{0:D3}", input);
                if (count < mIO_Count)
                {
                    command += ",";
                }
            }
            command += "!\r";
            return command;
        }

        /// <summary>
        /// Writes "000" for every output. For example, mIO_Count 3 and preset 7 give
        /// "*999PEV07D000,000,000!\r". The loop always writes at least one field, even when
        /// mIO_Count is 0.
        /// </summary>
        private string BuildPresetChannelDeleteCommand(string header, int nPresetNum)
        {
            string command = header + string.Format("{0:D2}", nPresetNum) + "D";
            int count = 0;
            while (true)
            {
                count++;
                command += "000";
                if (count >= mIO_Count)
                {
                    break;
                }
                command += ",";
            }
            command += "!\r";
            return command;
        }

        /// <summary>
        /// The edit form sends the live routing table, and the save form below sends the preset
        /// window's working copy. Both use the same command header.
        /// </summary>
        public void SendVideoPresetChannelEditAt(int nPresetNum)
        {
            SendDataToDevice(BuildPresetChannelCommand("*999PEV", nPresetNum, mVideoChannelStatus));
        }

        public void SendAudioPresetChannelEditAt(int nPresetNum)
        {
            SendDataToDevice(BuildPresetChannelCommand("*999PEA", nPresetNum, mAudioChannelStatus));
        }

        public void SendVideoPresetChannelSaveAt(int nPresetNum)
        {
            SendDataToDevice(BuildPresetChannelCommand("*999PEV", nPresetNum, mPresetWindowControl.mCurVideoPresetChannelStatus));
        }

        public void SendAudioPresetChannelSaveAt(int nPresetNum)
        {
            SendDataToDevice(BuildPresetChannelCommand("*999PEA", nPresetNum, mPresetWindowControl.mCurAudioPresetChannelStatus));
        }

        /// <summary>
        /// Resets every output in the preset to input 0 with the all-"000" form built by
        /// BuildPresetChannelDeleteCommand.
        /// </summary>
        public void SendVideoPresetChannelDeleteAt(int nPresetNum)
        {
            SendDataToDevice(BuildPresetChannelDeleteCommand("*999PEV", nPresetNum));
        }

        public void SendAudioPresetChannelDeleteAt(int nPresetNum)
        {
            SendDataToDevice(BuildPresetChannelDeleteCommand("*999PEA", nPresetNum));
        }

        /// <summary>
        /// The "?PCV"/"?PCA" replies are handled by VideoPresetChannelsPacketProc and
        /// AudioPresetChannelsPacketProc. The same code without "?" recalls a preset.
        /// </summary>
        public void SendVideoPresetChannelInfoReq(int nPresetNum)
        {
            SendDataToDevice("*999?PCV" + string.Format("{0:D2}", nPresetNum) + "!\r");
        }

        public void SendAudioPresetChannelInfoReq(int nPresetNum)
        {
            SendDataToDevice("*999?PCA" + string.Format("{0:D2}", nPresetNum) + "!\r");
        }

        public void SendVideoPresetCallAt(int nPresetNum)
        {
            SendDataToDevice("*999PCV" + string.Format("{0:D2}", nPresetNum) + "!\r");
        }

        public void SendAudioPresetCallAt(int nPresetNum)
        {
            SendDataToDevice("*999PCA" + string.Format("{0:D2}", nPresetNum) + "!\r");
        }

        /// <summary>
        /// Routes one input to one output, both written as three digits: input 3 to output 5 gives
        /// "*999VCI003O005!\r".
        /// </summary>
        public void SendVideoSingleMapping(int nInput, int nOutput)
        {
            SendDataToDevice("*999VCI" + string.Format("{0:D3}", nInput) + "O" + string.Format("{0:D3}", nOutput) + "!\r");
        }

        public void SendAudioSingleMapping(int nInput, int nOutput)
        {
            SendDataToDevice("*999ACI" + string.Format("{0:D3}", nInput) + "O" + string.Format("{0:D3}", nOutput) + "!\r");
        }

        /// <summary>
        /// Numbers the outputs 1, 2, … in the order the apply-status values are enumerated, pairing
        /// each output with the input stored there. For example, {2,0} with mIO_Count 2 gives
        /// "*999VCI002O001,I000O002!\r".
        /// </summary>
        private string BuildMappingApplyCommand(string header, IEnumerable<int> applyStatus)
        {
            string command = header;
            int output = 0;
            foreach (int input in applyStatus)
            {
                output++;
                command += "I" + string.Format("{0:D3}", input);
                command += "O" + string.Format("{0:D3}", output);
                if (output < mIO_Count)
                {
                    command += ",";
                }
            }
            command += "!\r";
            return command;
        }

        public void SendVideoMappingApply()
        {
            SendDataToDevice(BuildMappingApplyCommand("*999VC", mCreateWindowControl.mVideoChannelApplyStatus));
        }

        public void SendAudioMappingApply()
        {
            SendDataToDevice(BuildMappingApplyCommand("*999AC", mCreateWindowControl.mAudioChannelApplyStatus));
        }

        /// <summary>
        /// Writes one I/O pair for each of the mIO_Count ports, then cuts the last character, which
        /// is assumed to be the trailing comma. It therefore expects mIO_Count to be at least 1.
        /// </summary>
        private string BuildMappingAllCommand(string header, Func<int, int> inputForPort, Func<int, int> outputForPort)
        {
            string command = header;
            for (int port = 0; port < mIO_Count; port++)
            {
                command += "I" + string.Format("{0:D3}", inputForPort(port));
                command += "O" + string.Format("{0:D3}", outputForPort(port));
                command += ",";
            }
            command = command.Substring(0, command.Length - 1);
            command += "!\r";
            return command;
        }

        public void SendVideoMappingOneToOne()
        {
            // Input n goes to output n: with 3 ports this sends
            // "*999VCI001O001,I002O002,I003O003!\r".
            SendDataToDevice(BuildMappingAllCommand("*999VC", port => port + 1, port => port + 1));
        }

        public void SendAudioMappingOneToOne()
        {
            SendDataToDevice(BuildMappingAllCommand("*999AC", port => port + 1, port => port + 1));
        }

        public void SendVideoMappingClearAll()
        {
            // Assigns input 0 to every output, the same value BuildPresetChannelDeleteCommand uses
            // for an empty preset channel.
            SendDataToDevice(BuildMappingAllCommand("*999VC", port => 0, port => port + 1));
        }

        public void SendAudioMappingClearAll()
        {
            SendDataToDevice(BuildMappingAllCommand("*999AC", port => 0, port => port + 1));
        }

        /// <summary>
        /// Sends the one given input to every output from 1 to mIO_Count.
        /// </summary>
        public void SendVideoMappingSetAll(int nInput)
        {
            SendDataToDevice(BuildMappingAllCommand("*999VC", port => nInput, port => port + 1));
        }

        public void SendAudioMappingSetAll(int nInput)
        {
            SendDataToDevice(BuildMappingAllCommand("*999AC", port => nInput, port => port + 1));
        }

        /// <summary>
        /// Sends the input or output info query, then blocks this caller in a modal "loading"
        /// dialog. The dialog's text is replaced later when ChannelInfoPacketProc handles the IFST
        /// reply through the dispatcher.
        /// </summary>
        public void SendVideoChannelInfoReq(bool bInput, int nPort)
        {
            string command = "*999";
            command += bInput ? "IFI" : "OFO";
            command += string.Format("{0:D3}", nPort);
            command += "!\r";
            SendDataToDevice(command);

            mChannelInfoWindow = new ChannelInfoWindow();
            mChannelInfoWindow.InfoText.Text = "Data Loading...";
            mChannelInfoWindow.ShowDialog();
        }

        /// <summary>
        /// The port index is sent as 1-based: index 0 becomes "001". The 10 ms pause spaces out the
        /// per-port commands of the loops below.
        /// </summary>
        private void SendNameEdit(string header, int port, string name)
        {
            string command = header + string.Format("{0:D3}", port + 1) + "\"" + name + "\"!\r";
            SendDataToDevice(command);
            Thread.Sleep(10);
        }

        /// <summary>
        /// Only the video input names that differ from the last names the device reported are sent.
        /// The other three loops send every port.
        /// </summary>
        public void SendAllVideoInputNameEdit()
        {
            for (int port = 0; port < mIO_Count; port++)
            {
                if (mStrVideoInputNames[port] != mCreateWindowControl.mStrVideoInputNamesTemp[port])
                {
                    SendNameEdit("*999VNI", port, mCreateWindowControl.mStrVideoInputNamesTemp[port]);
                }
            }
        }

        public void SendAllVideoOutputNameEdit()
        {
            for (int port = 0; port < mIO_Count; port++)
            {
                SendNameEdit("*999VNO", port, mCreateWindowControl.mStrVideoOutputNamesTemp[port]);
            }
        }

        public void SendAllAudioInputNameEdit()
        {
            for (int port = 0; port < mIO_Count; port++)
            {
                SendNameEdit("*999ANI", port, mCreateWindowControl.mStrAudioInputNamesTemp[port]);
            }
        }

        public void SendAllAudioOutputNameEdit()
        {
            for (int port = 0; port < mIO_Count; port++)
            {
                SendNameEdit("*999ANO", port, mCreateWindowControl.mStrAudioOutputNamesTemp[port]);
            }
        }

        public void SendAudioMatrixVolumeReq()
        {
            SendDataToDevice("*999?AVALLIO!\r");
        }

        /// <summary>
        /// The output is written as three digits and the volume as two: output 4 at 25 gives
        /// "*999AVO004V25!\r".
        /// </summary>
        public void SendAudioVolumeChange(int nOutput, int nVol)
        {
            SendDataToDevice("*999AVO" + string.Format("{0:D3}", nOutput) + "V" + string.Format("{0:D2}", nVol) + "!\r");
        }

        public void SendEdidListReq()
        {
            SendDataToDevice("*999?ELIST!\r");
        }

        /// <summary>
        /// Writes one three-digit field per port: the given EDID number for ports selected in the
        /// EDID window, and "999" for the others. For example, 3 ports with ports 1 and 3 selected
        /// and value 5 give "*999ESL005,999,005!\r".
        /// </summary>
        public void SendEdidInternalSet(int nInternalOutputNum)
        {
            string command = "*999ESL";
            for (int port = 0; port < mIO_Count; port++)
            {
                if (1 == mEdidWindowControl.mSelectedInternalInput[port])
                {
                    command += string.Format("{0:D3}", nInternalOutputNum);
                }
                else
                {
                    command += "999";
                }
                command += ",";
            }
            command = command.Substring(0, command.Length - 1);
            command += "!\r";
            SendDataToDevice(command);

            // The selection arrays and UI are reset through the dispatcher, because this method
            // may run off the UI thread. The reset runs after the command has been queued.
            RunOnUi(() =>
            {
                mEdidWindowControl.ResetInternalInputSelected();
                mEdidWindowControl.ResetSelectedInternalInputUi();
                mEdidWindowControl.SetInternalInputUiByPageChange();
            });
        }

        /// <summary>
        /// Lists only the selected ports after "I": output 4 with ports 1 and 3 gives
        /// "*999ESO004I001,003!\r". The final cut removes the last comma, so at least one port must
        /// be selected or it removes the "I" instead.
        /// </summary>
        public void SendEdidExternalSet(int nExternalOutputNum)
        {
            string command = "*999ESO";
            command += string.Format("{0:D3}", nExternalOutputNum);
            command += "I";
            for (int port = 0; port < mIO_Count; port++)
            {
                if (1 == mEdidWindowControl.mSelectedExternalInput[port])
                {
                    command += string.Format("{0:D3}", port + 1);
                    command += ",";
                }
            }
            command = command.Substring(0, command.Length - 1);
            command += "!\r";
            SendDataToDevice(command);

            RunOnUi(() =>
            {
                mEdidWindowControl.ResetExternalInputSelected();
                mEdidWindowControl.ResetSelectedExternalInputUi();
                mEdidWindowControl.ResetSelectedExternalOutputUi();
                mEdidWindowControl.mSelectedExternalOutputNum = 0;
                mEdidWindowControl.SetExternalInputUiByPageChange();
            });
        }

        public void SendOutputEdidInfoReq(int nOutPort)
        {
            SendDataToDevice("*999?EO" + string.Format("{0:D3}", nOutPort) + "!\r");
        }

        public void SendRs232SettingReq()
        {
            SendDataToDevice("*999?SRA!\r");
        }

        /// <summary>
        /// Three separate commands are joined into one send, so they reach the device back to back
        /// in this order: baud rate, stop bits, parity.
        /// </summary>
        public void SendRs232Setting(int nBaudrate, int nStopBits, int nParityBits)
        {
            string command = "";
            command += "*999SRBR" + string.Format("{0:D2}", nBaudrate) + "!\r";
            command += "*999SRST" + string.Format("{0:D2}", nStopBits) + "!\r";
            command += "*999SRPT" + string.Format("{0:D2}", nParityBits) + "!\r";
            SendDataToDevice(command);
        }

        public void SendWifiSsidReq()
        {
            SendDataToDevice("*999?WSS!\r");
        }

        public void SendWifiIpReq()
        {
            SendDataToDevice("*999?WIP!\r");
        }

        public void SendWifiPasswordReq()
        {
            SendDataToDevice("*999?WPS!\r");
        }

        public void SendWifiOnOffReq()
        {
            SendDataToDevice("*999?WMD!\r");
        }

        public void SendWifiOnOffSet(int nOnOff)
        {
            SendDataToDevice("*999WMD" + string.Format("{0:D2}", nOnOff) + "!\r");
        }

        /// <summary>
        /// The SSID, password and IP address are placed in the command as given, with no quoting or
        /// escaping, in three commands joined into one send.
        /// </summary>
        public void SendWifiSet(string strSSID, string strPassword, string strIpAddress)
        {
            string command = "";
            command += "*999WSS" + strSSID + "!\r";
            command += "*999WPS" + strPassword + "!\r";
            command += "*999WIP" + strIpAddress + "!\r";
            SendDataToDevice(command);
        }

        public void SendLanSettingReq()
        {
            SendDataToDevice("*999?SNA!\r");
        }

        /// <summary>
        /// Sends the IP, gateway, subnet mask and MAC commands in one write. The values are passed
        /// through as raw text.
        /// </summary>
        public void SendLanSetting(string strIp, string strGw, string strSn, string strMac)
        {
            string command = "";
            command += "*999SNIP" + strIp + "!\r";
            command += "*999SNGW" + strGw + "!\r";
            command += "*999SNSM" + strSn + "!\r";
            command += "*999SNMA" + strMac + "!\r";
            SendDataToDevice(command);
        }

        public void SendLanKeepAliveOnOffSet(int nOnOff)
        {
            SendDataToDevice("*999SNKA" + string.Format("{0:D2}", nOnOff) + "!\r");
        }

        public void SendTouchLockSetReq()
        {
            SendDataToDevice("*999KST!\r");
        }

        public void SendTouchLockSet(bool bOnOFF)
        {
            string command = bOnOFF ? "*999KON" : "*999KOFF";
            command += "!\r";
            SendDataToDevice(command);
        }

        public void SendFanTrayStatusReq()
        {
            SendDataToDevice("*999?#FAN!\r");
        }

        public void SendPowerStatusReq()
        {
            SendDataToDevice("*999?#PWR!\r");
        }

        public void SendMainReset()
        {
            SendDataToDevice("*999RSTMAIN!\r");
        }

        public void SendFactoryReset()
        {
            SendDataToDevice("*999?WMD!\r");
        }

        /// <summary>
        /// Lists the selected input ports as three-digit numbers: ports 2 and 5 give
        /// "*999RSTI002,005!\r". At least one port must be selected, because the trailing-comma cut
        /// is unconditional.
        /// </summary>
        public void SendInputPortReset()
        {
            string command = "*999RSTI";
            for (int port = 0; port < mIO_Count; port++)
            {
                if (1 == mSettingsWindowControl.mSelectedInput[port])
                {
                    command += string.Format("{0:D3}", port + 1);
                    command += ",";
                }
            }
            command = command.Substring(0, command.Length - 1);
            command += "!\r";
            SendDataToDevice(command);

            // Clears the selection state and its count on the UI thread, so the next reset starts
            // from nothing selected.
            RunOnUi(() =>
            {
                mSettingsWindowControl.ResetInputSelected();
                mSettingsWindowControl.ResetSelectedInputUi();
                mSettingsWindowControl.mSelectedInputCount = 0;
                mSettingsWindowControl.SetInputUiByPageChange();
            });
        }

        /// <summary>
        /// The same pattern as SendInputPortReset, applied to the output selection: ports 1 and 4
        /// give "*999RSTO001,004!\r".
        /// </summary>
        public void SendOutputPortReset()
        {
            string command = "*999RSTO";
            for (int port = 0; port < mIO_Count; port++)
            {
                if (1 == mSettingsWindowControl.mSelectedOutput[port])
                {
                    command += string.Format("{0:D3}", port + 1);
                    command += ",";
                }
            }
            command = command.Substring(0, command.Length - 1);
            command += "!\r";
            SendDataToDevice(command);

            RunOnUi(() =>
            {
                mSettingsWindowControl.ResetOutputSelected();
                mSettingsWindowControl.ResetSelectedOutputUi();
                mSettingsWindowControl.mSelectedOutputCount = 0;
                mSettingsWindowControl.SetOutputUiByPageChange();
            });
        }

        public void SendOutputScalerTimingListReq()
        {
            SendDataToDevice("*999?OSLIST!\r");
        }

        public void SendOutputScalerTimingSetReq()
        {
            SendDataToDevice("*999?OSALLIO!\r");
        }

        /// <summary>
        /// Writes one O/T pair for each selected output, with the timing sent as the list index
        /// plus one. For example, outputs 2 and 3 with index 2 give "*999OSO002T03,O003T03!\r".
        /// </summary>
        public void SendOutputScalerTimingSet(int nTimingIndex)
        {
            string command = "*999OS";
            for (int port = 0; port < mIO_Count; port++)
            {
                if (1 == mIoConfigControl.mSelectedScalerOutChannel[port])
                {
                    command += "O" + string.Format("{0:D3}", port + 1);
                    command += "T" + string.Format("{0:D2}", nTimingIndex + 1);
                    command += ",";
                }
            }
            command = command.Substring(0, command.Length - 1);
            command += "!\r";
            SendDataToDevice(command);

            RunOnUi(() =>
            {
                mIoConfigControl.ResetScalerOutChannelSelected();
                mIoConfigControl.ResetSelectedScalerOutChannelUi();
                mIoConfigControl.ScalerOutChannelUiByPageChange();
            });
        }

        public void SendOutputConfigHdmiAudioReq()
        {
            SendDataToDevice("*999?OAALLIO!\r");
        }

        public void SendOutputConfigHdmiModeReq()
        {
            SendDataToDevice("*999?ODALLIO!\r");
        }

        public void SendOutputConfigPowerSaveReq()
        {
            SendDataToDevice("*999?OLALLIO!\r");
        }

        public void SendOutputConfigVideoMuteReq()
        {
            SendDataToDevice("*999?OZALLIO!\r");
        }

        public void SendOutputConfigTestPatternReq()
        {
            SendDataToDevice("*999?OTALLIO!\r");
        }

        /// <summary>
        /// Chooses the command code and value tag from the selected function group, then writes one
        /// O/tag pair with the selected function value for each selected output. For example, HDMI
        /// mode on outputs 1 and 2 with value 1 gives "*999ODO001D01,O002D01!\r".
        /// </summary>
        public void SendOutputConfigSet()
        {
            string command = "*999";
            string valueTag = "";
            switch (mIoConfigControl.mSelectedFunctionGroup)
            {
                case (int)IoConfigWindow.FunctionGroup.HdmiAudio:
                    command += "OA";
                    valueTag = "A";
                    break;
                case (int)IoConfigWindow.FunctionGroup.HdmiMode:
                    command += "OD";
                    valueTag = "D";
                    break;
                case (int)IoConfigWindow.FunctionGroup.PowerSave:
                    command += "OL";
                    valueTag = "D";
                    break;
                case (int)IoConfigWindow.FunctionGroup.VideoMute:
                    command += "OZ";
                    valueTag = "D";
                    break;
                case (int)IoConfigWindow.FunctionGroup.TestPattern:
                    command += "OT";
                    valueTag = "P";
                    break;
            }

            // At least one output must be selected, because the comma cut that follows is
            // unconditional.
            for (int port = 0; port < mIO_Count; port++)
            {
                if (1 == mIoConfigControl.mSelectedOutputConfig[port])
                {
                    command += "O" + string.Format("{0:D3}", port + 1);
                    command += valueTag + string.Format("{0:D2}", mIoConfigControl.mSelectedFunction);
                    command += ",";
                }
            }
            command = command.Substring(0, command.Length - 1);
            command += "!\r";
            SendDataToDevice(command);

            RunOnUi(() =>
            {
                mIoConfigControl.ResetOutputConfigSelected();
                mIoConfigControl.ResetSelectedOutputConfigUi();
                mIoConfigControl.OutputConfigUiByPageChange();
            });
        }

        /// <summary>
        /// Clears all device-derived state while keeping mIO_Count, so the arrays are rebuilt at
        /// the old size. The child controls are then reset on the UI thread, and the device tabs
        /// are disabled until a new version reply comes in.
        /// </summary>
        public void ResetAllUiSetting()
        {
            for (int index = 0; index < PresetCount; index++)
            {
                mStrVideoPresetNames[index] = "";
                mStrAudioPresetNames[index] = "";
                mVideoPresetResFlag[index] = false;
                mAudioPresetResFlag[index] = false;
            }

            InitInputOutputPortStatus();
            InputOutputName();
            InitAvChannelStatus();
            InitAvPresetChannelStatus();
            InitOutputConfigStatus();

            RunOnUi(() =>
            {
                mCreateWindowControl.InitControls();
                mPresetWindowControl.InitControls();
                mPresetWindowControl.SetPresetListviewUi();
                mEdidWindowControl.InitControls();
                mEdidWindowControl.ResetInternalEdidListViewUi();
                mSettingsWindowControl.InitControls();
                mInfoWindowControl.InitControls();
                mInfoWindowControl.ResetVideoChannelStatusUi();
                mInfoWindowControl.ResetAudioChannelStatusUi();
                mIoConfigControl.InitControls();
                mIoConfigControl.ResetScalerOutChannelSelected();
                mIoConfigControl.ResetSelectedScalerOutChannelUi();
                mIoConfigControl.ResetOutputFunctionButtonsUi();
                mIoConfigControl.ResetCurOutputConfigStatus();
                mIoConfigControl.ResetOutputConfigSelected();
                mIoConfigControl.ResetSelectedOutputConfigUi();
            });

            DisableMainTab();
        }

        /// <summary>
        /// Tears down the current link before applying new settings. It closes the socket or port,
        /// empties the receive buffer under its lock, stops any pending connect thread, and resets
        /// the callbacks. Then it clears the UI state, saves the settings and starts a new
        /// connection thread.
        /// </summary>
        public void ChangeManagerSettings()
        {
            if (mConnect)
            {
                mClientSocket.Close();
            }
            if (mRs232Open)
            {
                mRs232Port.Close();
                mRs232Open = false;
            }
            // The buffer is emptied under the same lock the packet thread uses, so a half-received
            // packet from the old link is never joined to data from the new one.
            lock (mLockObject)
            {
                mStrReadBuffer = "";
            }
            mSendBuffer = null;
            mRecvBuffer = null;
            mRs232RecvData = string.Empty;
            if (mThreadInitComm != null)
            {
                // Interrupt wakes the connect thread from its 500 ms sleep, and Abort then ends
                // it. This keeps an old connect attempt from sending a version request on the new
                // link.
                mThreadInitComm.Interrupt();
                mThreadInitComm.Abort();
            }
            mFnReceiveHandler = new AsyncCallback(SocketDataReceiveCallBack);
            mFnSendHandler = new AsyncCallback(SocketDataSendCallBack);
            mConnect = false;
            mClientSocket = null;

            ResetAllUiSetting();
            SaveConfig();
            InitCommByConnectedType();
        }

        /// <summary>
        /// Saves the hash codes of the new credentials, not the text, into data1 and data2. The
        /// logon dialog receives these values at the next start.
        /// </summary>
        public void ChangeLogonSettings(string strNewID, string strNewPassword)
        {
            mHashID = strNewID.GetHashCode();
            mHashPW = strNewPassword.GetHashCode();
            XmlNode authNode = mManagerSettingXmlDoc.SelectSingleNode("settings").SelectSingleNode("auth");
            authNode.Attributes["data1"].Value = mHashID.ToString();
            authNode.Attributes["data2"].Value = mHashPW.ToString();
            mManagerSettingXmlDoc.Save(mStrManagerSettingXmlPath);
            MessageBox.Show("ID and Password have been changed.", "Alert");
        }

        /// <summary>
        /// Writes back only the apply attribute. The rest of the loaded document is saved as it
        /// stands.
        /// </summary>
        public void SaveApplyConfig()
        {
            mManagerSettingXmlDoc.SelectSingleNode("settings").SelectSingleNode("common").Attributes["apply"].Value = mCreateWindowControl.mUseApply.ToString();
            mManagerSettingXmlDoc.Save(mStrManagerSettingXmlPath);
        }

        /// <summary>
        /// Copies ManagerSettings' current connection values into the loaded XML and saves it. The
        /// auth and common nodes are kept as they are in memory.
        /// </summary>
        public void SaveConfig()
        {
            XmlNode connectionNode = mManagerSettingXmlDoc.SelectSingleNode("settings").SelectSingleNode("connection");
            connectionNode.Attributes["type"].Value = mManagerSettingsControl.mConnectedType.ToString();

            XmlNode tcpNode = connectionNode.SelectSingleNode("tcp");
            tcpNode.Attributes["ip"].Value = mManagerSettingsControl.mDeviceIP;
            tcpNode.Attributes["port"].Value = mManagerSettingsControl.mTcpPort.ToString();

            XmlNode rs232Node = connectionNode.SelectSingleNode("rs232");
            rs232Node.Attributes["port"].Value = mManagerSettingsControl.mComPort.ToString();
            rs232Node.Attributes["baudrate"].Value = mManagerSettingsControl.mBaudrate.ToString();
            rs232Node.Attributes["databits"].Value = mManagerSettingsControl.mDatabits.ToString();
            rs232Node.Attributes["paritybit"].Value = mManagerSettingsControl.mParitybit.ToString();
            rs232Node.Attributes["stopbit"].Value = mManagerSettingsControl.mStopbit.ToString();

            mManagerSettingXmlDoc.Save(mStrManagerSettingXmlPath);
        }

        /// <summary>
        /// The tab headers stay collapsed because tabs are switched with the row of buttons in
        /// mMainTabButtons rather than the TabControl's own headers.
        /// </summary>
        private void AddMainTabItem(string header, object content)
        {
            TabItem item = new TabItem();
            item.Header = header;
            item.Content = content;
            item.Visibility = Visibility.Collapsed;
            MainTab.Items.Add(item);
        }

        public void InitMainTabItems()
        {
            AddMainTabItem("Create Window", mCreateWindowControl);
            AddMainTabItem("Preset Window", mPresetWindowControl);
            AddMainTabItem("EDID Window", mEdidWindowControl);
            AddMainTabItem("Settings Window", mSettingsWindowControl);
            AddMainTabItem("Info Window", mInfoWindowControl);
            AddMainTabItem("IoConfig Window", mIoConfigControl);
            AddMainTabItem("Manager Settings", mManagerSettingsControl);

            // Starts on Manager Settings (index 6). It stays enabled while tabs 0–5 are disabled,
            // so the user can set up the connection before any device data exists.
            MainTab.SelectedIndex = 6;
            mMainTabButtons[MainTab.SelectedIndex].Background = mBrSelected;
            DisableMainTab();
        }

        /// <summary>
        /// Moves the highlight from the current button to the new one and selects its tab. Nothing
        /// changes when the index is already selected.
        /// </summary>
        public void SetMainTabButtonsStatus(int nLastSelectedIndex)
        {
            if (nLastSelectedIndex != MainTab.SelectedIndex)
            {
                mMainTabButtons[MainTab.SelectedIndex].Background = mBrTransparent;
                MainTab.SelectedIndex = nLastSelectedIndex;
                mMainTabButtons[nLastSelectedIndex].Background = mBrSelected;
            }
        }

        /// <summary>
        /// Covers indexes 0–5 only. Manager Settings at index 6 stays usable whether or not a
        /// device is connected.
        /// </summary>
        public void DisableMainTab()
        {
            for (int index = 0; index < 6; index++)
            {
                mMainTabButtons[index].IsEnabled = false;
            }
        }

        public void EnableMainTab()
        {
            for (int index = 0; index < 6; index++)
            {
                mMainTabButtons[index].IsEnabled = true;
            }
        }

        /// <summary>
        /// Finds which button raised the event and switches to its tab. Reclicking the current tab
        /// does nothing more. Entering Create Window resets its UI once ports are known, and
        /// entering Manager Settings reloads its fields.
        /// </summary>
        private void MainTabButton_Click(object sender, RoutedEventArgs e)
        {
            Button clickedButton = sender as Button;
            int previousIndex = MainTab.SelectedIndex;
            int clickedIndex = -1;
            for (int index = 0; index < 7; index++)
            {
                if (clickedButton == mMainTabButtons[index])
                {
                    clickedIndex = index;
                    SetMainTabButtonsStatus(index);
                    break;
                }
            }

            if (clickedIndex == previousIndex)
            {
                return;
            }

            if (0 == clickedIndex)
            {
                if (0 < mIO_Count)
                {
                    mCreateWindowControl.ResetUiSettingByReturn();
                }
            }
            else if (6 == clickedIndex)
            {
                mManagerSettingsControl.InitUiBaseValue();
            }
        }

        /// <summary>
        /// Opens the configured link: type 1 is TCP, which needs an address longer than one
        /// character, and type 2 is the serial port. It then waits 500 ms and starts the startup
        /// query chain if either transport reports as connected. Any other type opens nothing.
        /// </summary>
        private void Thread_InitComm()
        {
            if (1 == mManagerSettingsControl.mConnectedType)
            {
                if (1 < mManagerSettingsControl.mDeviceIP.Length)
                {
                    InitClientSocket(mManagerSettingsControl.mDeviceIP, (ushort)mManagerSettingsControl.mTcpPort);
                }
            }
            else if (2 == mManagerSettingsControl.mConnectedType)
            {
                InitRs232();
            }

            Thread.Sleep(500);
            if (IsDeviceConnected())
            {
                SendVersionReq();
            }
            // Clears its own reference when done, so ChangeManagerSettings does not interrupt or
            // abort a thread that has already ended.
            mThreadInitComm = null;
        }

        /// <summary>
        /// Closes any socket and returns every socket field to its state before connection, with
        /// fresh callbacks, without starting a new connection.
        /// </summary>
        public void InitSocketObject()
        {
            if (mClientSocket != null)
            {
                mClientSocket.Close();
            }
            mClientSocket = null;
            mConnect = false;
            mSendBuffer = null;
            mRecvBuffer = null;
            mFnReceiveHandler = new AsyncCallback(SocketDataReceiveCallBack);
            mFnSendHandler = new AsyncCallback(SocketDataSendCallBack);
        }

        /// <summary>
        /// A new thread is started for each call. Each thread runs Thread_InitComm once and then
        /// ends.
        /// </summary>
        public void InitCommByConnectedType()
        {
            mThreadInitComm = new Thread(new ThreadStart(Thread_InitComm));
            mThreadInitComm.Start();
        }

        public bool IsDeviceConnected()
        {
            return mConnect || mRs232Open;
        }

        /// <summary>
        /// Sends over TCP only when the configured type is 1 and the socket is connected. For any
        /// other type it uses the serial port if that is open. Otherwise the data is dropped
        /// silently.
        /// </summary>
        public void SendDataToDevice(string strData)
        {
            if (1 == mManagerSettingsControl.mConnectedType)
            {
                if (mConnect)
                {
                    lock (mLockObjectDataSend)
                    {
                        SocketDataSend(strData);
                    }
                }
            }
            else if (mRs232Open)
            {
                lock (mLockObjectDataSend)
                {
                    mRs232Port.Write(strData);
                }
            }
        }

        /// <summary>
        /// The bytes are copied into mSendBuffer, so the caller's array can be reused while the
        /// asynchronous send is still running. Socket errors at send time are swallowed.
        /// </summary>
        public void SendByteToDevice(byte[] SendData)
        {
            if (1 == mManagerSettingsControl.mConnectedType)
            {
                if (mConnect)
                {
                    lock (mLockObjectDataSend)
                    {
                        mSendBuffer = new byte[SendData.Length];
                        Array.Copy(SendData, mSendBuffer, SendData.Length);
                        try
                        {
                            mClientSocket.BeginSend(mSendBuffer, 0, mSendBuffer.Length, SocketFlags.None, new AsyncCallback(SocketDataSendCallBack), mSendBuffer);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            else if (mRs232Open)
            {
                lock (mLockObjectDataSend)
                {
                    mRs232Port.Write(SendData, 0, SendData.Length);
                }
            }
        }

        public void StopRs232()
        {
            if (mRs232Open)
            {
                mRs232Port.Close();
            }
            mRs232Open = false;
        }

        /// <summary>
        /// Applies the ManagerSettings values to the port. The stop-bit and parity numbers are cast
        /// straight to the StopBits and Parity enums, so the stored numbers must be valid enum
        /// values. The packet thread is started on the first successful open only.
        /// </summary>
        public void InitRs232()
        {
            mRs232Port.PortName = "COM" + mManagerSettingsControl.mComPort.ToString();
            mRs232Port.BaudRate = mManagerSettingsControl.mBaudrate;
            mRs232Port.DataBits = mManagerSettingsControl.mDatabits;
            mRs232Port.StopBits = (StopBits)mManagerSettingsControl.mStopbit;
            mRs232Port.Parity = (Parity)mManagerSettingsControl.mParitybit;
            // Removing the handler before adding it keeps exactly one subscription, however many
            // times InitRs232 runs.
            mRs232Port.DataReceived -= new SerialDataReceivedEventHandler(Rs232DataReceivedCallBack);
            mRs232Port.DataReceived += new SerialDataReceivedEventHandler(Rs232DataReceivedCallBack);
            mRs232Open = true;
            try
            {
                mRs232Port.Open();
                if (null == mThreadDataProc)
                {
                    mThreadDataProc = new Thread(new ThreadStart(Thread_ResponseDataProc));
                    mThreadDataProc.Start();
                }
            }
            catch (Exception)
            {
                mRs232Open = false;
                MessageBox.Show("Failed to open COM Port.", "Alert");
            }
        }

        /// <summary>
        /// Closes the socket but leaves the mClientSocket reference in place. Only mConnect is
        /// cleared, and that is what the send paths check.
        /// </summary>
        public void StopClientSocket()
        {
            if (mClientSocket != null)
            {
                mClientSocket.Close();
            }
            mConnect = false;
        }

        /// <summary>
        /// Connects synchronously on the calling thread, which is the init thread. On success it
        /// starts the shared packet thread if none exists yet and arms the first asynchronous
        /// receive into a 4096-byte buffer.
        /// </summary>
        public void InitClientSocket(string hostName, ushort hostPort)
        {
            mClientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
            bool connected = false;
            try
            {
                mClientSocket.Connect(hostName, hostPort);
                // mThreadDataProc is never cleared, so one packet thread serves both transports
                // and every reconnect.
                if (null == mThreadDataProc)
                {
                    mThreadDataProc = new Thread(new ThreadStart(Thread_ResponseDataProc));
                    mThreadDataProc.Start();
                }
                connected = true;
            }
            catch
            {
                connected = false;
                mClientSocket.Close();
            }

            if (connected)
            {
                mRecvBuffer = new byte[4096];
                mClientSocket.BeginReceive(mRecvBuffer, 0, mRecvBuffer.Length, SocketFlags.None, mFnReceiveHandler, mRecvBuffer);
            }
            mConnect = connected;
        }

        /// <summary>
        /// Encodes the text as ASCII, so characters outside that range are sent as '?'. Failures at
        /// send time are ignored, and failures at completion stop the client in
        /// SocketDataSendCallBack.
        /// </summary>
        public void SocketDataSend(string strData)
        {
            mSendBuffer = Encoding.ASCII.GetBytes(strData);
            try
            {
                mClientSocket.BeginSend(mSendBuffer, 0, mSendBuffer.Length, SocketFlags.None, new AsyncCallback(SocketDataSendCallBack), mSendBuffer);
            }
            catch (Exception)
            {
            }
        }

        private void SocketDataSendCallBack(IAsyncResult ar)
        {
            try
            {
                mClientSocket.EndSend(ar);
            }
            catch (Exception)
            {
                StopClientSocket();
            }
        }

        /// <summary>
        /// Completes a receive. Zero bytes means the peer closed the connection, and an exception
        /// also stops the client. Otherwise the bytes are decoded as ASCII with line feeds removed,
        /// appended to the shared buffer, and the next receive is started into the same buffer.
        /// </summary>
        private void SocketDataReceiveCallBack(IAsyncResult ar)
        {
            int received;
            try
            {
                received = mClientSocket.EndReceive(ar);
            }
            catch
            {
                StopClientSocket();
                return;
            }

            if (received > 0)
            {
                byte[] data = new byte[received];
                // The received bytes are copied out before decoding, because the next BeginReceive
                // reuses mRecvBuffer.
                Array.Copy(mRecvBuffer, data, received);
                string text = Encoding.ASCII.GetString(data);
                // Line feeds are removed, so packets are framed only by the "!\r" sequence that
                // Thread_ResponseDataProc looks for.
                text = text.Replace("\n", "");
                lock (mLockObject)
                {
                    mStrReadBuffer += text;
                }
            }
            else
            {
                StopClientSocket();
                return;
            }

            try
            {
                mClientSocket.BeginReceive(mRecvBuffer, 0, mRecvBuffer.Length, SocketFlags.None, mFnReceiveHandler, mRecvBuffer);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on the serial port's event thread. It takes whatever characters are waiting,
        /// removes line feeds as the socket path does, and appends them to the same locked buffer.
        /// A timeout is ignored.
        /// </summary>
        private void Rs232DataReceivedCallBack(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                string text = mRs232Port.ReadExisting();
                if (text != string.Empty)
                {
                    text = text.Replace("\n", "");
                    lock (mLockObject)
                    {
                        mStrReadBuffer += text;
                    }
                }
            }
            catch (TimeoutException)
            {
            }
        }

        /// <summary>
        /// Polls the shared buffer every 10 ms and removes at most one complete packet per pass.
        /// Parsing happens outside the lock, so the receive callbacks can keep appending while a
        /// packet is handled.
        /// </summary>
        private void Thread_ResponseDataProc()
        {
            while (!mbDataThreadFlag)
            {
                Thread.Sleep(10);
                string packet = "";
                lock (mLockObject)
                {
                    try
                    {
                        // When this fixed text appears anywhere in the buffer, the whole buffer is
                        // discarded, including any packets received before it.
                        if (mStrReadBuffer.Contains("DalbeVio TELNET"))
                        {
                            mStrReadBuffer = "";
                        }
                        // A "\r" is inserted after the touch-lock messages so they match the "!\r"
                        // framing and can be cut out as packets like any other reply.
                        if (mStrReadBuffer.Contains("Touch Lock on!"))
                        {
                            mStrReadBuffer = mStrReadBuffer.Replace("Touch Lock on!", "Touch Lock on!\r");
                        }
                        if (mStrReadBuffer.Contains("Touch Lock off!"))
                        {
                            mStrReadBuffer = mStrReadBuffer.Replace("Touch Lock off!", "Touch Lock off!\r");
                        }
                        if (mStrReadBuffer != null && 1 < mStrReadBuffer.Length)
                        {
                            // The packet is the text up to and including "!". The following "\r"
                            // is removed from the buffer but not kept. For example,
                            // "*001sSID01!\r*001s" gives the packet "*001sSID01!" and leaves
                            // "*001s" waiting for more data.
                            int end = mStrReadBuffer.IndexOf("!\r");
                            if (-1 != end)
                            {
                                packet = mStrReadBuffer.Substring(0, end + 1);
                                mStrReadBuffer = mStrReadBuffer.Remove(0, end + 2);
                            }
                        }
                    }
                    catch
                    {
                        // If anything above throws, the whole buffer is discarded rather than
                        // leaving the loop stuck on the same data.
                        mStrReadBuffer = "";
                    }
                }

                if (1 < packet.Length)
                {
                    PacketParsingProc(packet);
                }
            }
        }

        /// <summary>
        /// Adds the line to the Info window's event list through the dispatcher, so any thread can
        /// call it.
        /// </summary>
        public void AddEventLog(string strLog)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                mInfoWindowControl.AddEventLogList(strLog);
            }));
        }

        /// <summary>
        /// Queues the action on the UI thread without waiting. Fields the action reads are read
        /// when it runs, not when it is queued.
        /// </summary>
        private void RunOnUi(Action action)
        {
            Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Reads the digits between the first occurrence of firstTag and the first occurrence of
        /// secondTag, then the digits between secondTag and the first "!". For example, "I003O005!"
        /// with "I" and "O" gives 3 and 5. Both tags must appear in that order, and the item must
        /// end with "!".
        /// </summary>
        private static void ParseNumberPair(string item, string firstTag, string secondTag, out int first, out int second)
        {
            int start = item.IndexOf(firstTag);
            int end = item.IndexOf(secondTag);
            first = int.Parse(item.Substring(start + 1, end - 1 - start));
            start = item.IndexOf(secondTag);
            end = item.IndexOf("!");
            second = int.Parse(item.Substring(start + 1, end - 1 - start));
        }

        /// <summary>
        /// Returns false when the list is null or the index is outside it, so stores made from
        /// device-supplied numbers cannot go out of bounds.
        /// </summary>
        private static bool IsIndexInRange<T>(IList<T> values, int index)
        {
            return values != null && 0 <= index && index < values.Count;
        }

        /// <summary>
        /// Skips the write for out-of-range indexes. This is how every parsed port or preset number
        /// ending up as a 0 or too-large index is ignored.
        /// </summary>
        private static void SetAt<T>(IList<T> values, int index, T value)
        {
            if (IsIndexInRange(values, index))
            {
                values[index] = value;
            }
        }

        /// <summary>
        /// Checks both dimensions of a preset table: presets within GetLength(0) and outputs within
        /// GetLength(1), which is mIO_Count.
        /// </summary>
        private static bool IsPresetChannelInRange(int[,] status, int preset, int output)
        {
            return status != null
                && 0 <= preset && preset < status.GetLength(0)
                && 0 <= output && output < status.GetLength(1);
        }

        /// <summary>
        /// Removes every "!", splits on commas and adds "!" back to each part, so each part can go
        /// through ParseNumberPair. For example, "I001O002,I003O004!" gives the pairs (1,2) and
        /// (3,4).
        /// </summary>
        private static void ParseNumberPairList(string list, string firstTag, string secondTag, Action<int, int> store)
        {
            foreach (string part in list.Replace("!", "").Split(','))
            {
                int first;
                int second;
                ParseNumberPair(part + "!", firstTag, secondTag, out first, out second);
                store(first, second);
            }
        }

        /// <summary>
        /// Reads the number between the tag and the first quote, and returns the text between that
        /// quote and the closing quote before "!". For example, "I003\"Cam\"!" gives index 3 and
        /// the name "Cam". A name containing a quote followed by "!" would be cut short.
        /// </summary>
        private static string ParseIndexedName(string body, string tag, out int index)
        {
            int start = body.IndexOf(tag);
            int end = body.IndexOf("\"");
            index = int.Parse(body.Substring(start + 1, end - 1 - start));
            start = body.IndexOf("\"");
            end = body.IndexOf("\"!");
            return body.Substring(start + 1, end - 1 - start);
        }

        /// <summary>
        /// Takes everything from a fixed offset and removes every "!". The offsets used by callers
        /// equal the length of "*NNN" plus the reply's command letters: for example, 9 for
        /// "*001s?WSS".
        /// </summary>
        private static string ValueAfter(string packet, int start)
        {
            return packet.Substring(start).Replace("!", "");
        }

        /// <summary>
        /// Expects six dot-separated decimal values and writes each as two uppercase hex digits,
        /// joined by dots. For example, "0.26.43.60.77.94" becomes "00.1A.2B.3C.4D.5E".
        /// </summary>
        private static string FormatMacAddress(string dottedDecimal)
        {
            string[] parts = dottedDecimal.Split('.');
            string mac = "";
            for (int index = 0; index < 6; index++)
            {
                mac += string.Format("{0:X2}", int.Parse(parts[index]));
                if (5 != index)
                {
                    mac += ".";
                }
            }
            return mac;
        }

        /// <summary>
        /// Maps the device's baud index 1–8 to a rate. Any other index leaves
        /// mSettingsWindowControl.mBaudrate unchanged.
        /// </summary>
        private void SetBaudrateByIndex(int index)
        {
            switch (index)
            {
                case 1:
                    mSettingsWindowControl.mBaudrate = 4800;
                    break;
                case 2:
                    mSettingsWindowControl.mBaudrate = 9600;
                    break;
                case 3:
                    mSettingsWindowControl.mBaudrate = 14400;
                    break;
                case 4:
                    mSettingsWindowControl.mBaudrate = 19200;
                    break;
                case 5:
                    mSettingsWindowControl.mBaudrate = 38400;
                    break;
                case 6:
                    mSettingsWindowControl.mBaudrate = 57600;
                    break;
                case 7:
                    mSettingsWindowControl.mBaudrate = 76800;
                    break;
                case 8:
                    mSettingsWindowControl.mBaudrate = 115200;
                    break;
            }
        }

        private void RefreshOutputConfigUi()
        {
            RunOnUi(() =>
            {
                mIoConfigControl.OutputConfigUiByDataReq();
            });
        }

        private void RefreshScalerOutChannelUi()
        {
            RunOnUi(() =>
            {
                mIoConfigControl.ScalerOutChannelUiByPageChange();
            });
        }

        private void RefreshSettingsWifiUi()
        {
            RunOnUi(() =>
            {
                mSettingsWindowControl.SetWifiUiByResponse();
            });
        }

        /// <summary>
        /// Moves to the next startup step only if the current step is the one this reply answers.
        /// The same reply arriving outside the startup chain just updates state without sending the
        /// next query.
        /// </summary>
        private void AdvanceSequence(int expectedPacketId, Action nextRequest)
        {
            if (expectedPacketId == mPacketID)
            {
                mPacketID = expectedPacketId + 1;
                nextRequest();
            }
        }

        /// <summary>
        /// The prefix is "*" plus the product ID padded to three digits: ID 1 gives "*001". Replies
        /// to the "*999" keep-alive skip logging and the general parser, but still go through the
        /// sequence check.
        /// </summary>
        public void PacketParsingProc(string strPacket)
        {
            bool isKeepAlive = strPacket.Contains("sH000!");
            if (!isKeepAlive)
            {
                AddEventLog(strPacket);
            }

            string prefix = string.Format("*{0:D3}", mProductID);

            if (!isKeepAlive)
            {
                ParseResponsePacket(strPacket, prefix);
            }

            ParseSequencePacket(strPacket, prefix);
        }

        /// <summary>
        /// An else-if chain in which the first Contains that matches wins. Narrower cases must stay
        /// ahead of broader ones: the short single-pair "sVCI" before the list form, and each "s?…"
        /// query reply separate from its "s…" set-echo. Branches that end a startup step also move
        /// the chain forward.
        /// </summary>
        private void ParseResponsePacket(string strPacket, string prefix)
        {
            // Each of the three firmware replies sets a different mStepFlag value on the firmware
            // window. The change is made on the UI thread.
            if (strPacket.Contains("Data Received!"))
            {
                RunOnUi(() =>
                {
                    mSettingsWindowControl.mFirmwareWindow.mStepFlag = 66;
                });
            }
            else if (strPacket.Contains("Program Error"))
            {
                RunOnUi(() =>
                {
                    mSettingsWindowControl.mFirmwareWindow.mStepFlag = 88;
                });
            }
            else if (strPacket.Contains("Send Data!"))
            {
                RunOnUi(() =>
                {
                    if (mSettingsWindowControl.mFirmwareWindow != null)
                    {
                        mSettingsWindowControl.mFirmwareWindow.mStepFlag = 22;
                    }
                });
            }
            else if (strPacket.Contains("#FAN"))
            {
                // Any value other than exactly "ON" after offset 11 is stored as 0. The same rule
                // applies to both power supplies.
                mInfoWindowControl.mFanTrayStatus = ValueAfter(strPacket, 11) == "ON" ? 1 : 0;
                RunOnUi(() =>
                {
                    mInfoWindowControl.SetFanTrayStatusUiByResponse();
                });
                AdvanceSequence(126, SendPowerStatusReq);
            }
            else if (strPacket.Contains("#PWR1"))
            {
                mInfoWindowControl.mPowerStatus1 = ValueAfter(strPacket, 12) == "ON" ? 1 : 0;
                RunOnUi(() =>
                {
                    mInfoWindowControl.SetPowerStatus1UiByResponse();
                });
                // The power reply ends the startup chain: mPacketID goes back to 0 and a last
                // volume query is sent, whose reply is not part of the chain.
                if (127 == mPacketID)
                {
                    mPacketID = 0;
                    SendAudioMatrixVolumeReq();
                }
            }
            else if (strPacket.Contains("#PWR2"))
            {
                mInfoWindowControl.mPowerStatus2 = ValueAfter(strPacket, 12) == "ON" ? 1 : 0;
                RunOnUi(() =>
                {
                    mInfoWindowControl.SetPowerStatus2UiByResponse();
                });
            }
            else if (strPacket.Contains("sOTO"))
            {
                // Substring(7) leaves one extra letter before the first "O" in the query-reply
                // forms. That letter is harmless, because ParseNumberPair looks for the first "O".
                // For example, "TO001P01!" still gives output 1.
                ParseNumberPairList(strPacket.Substring(7), "O", "P", (output, value) => SetAt(mOutputConfigTestPatternStatus, output - 1, value));
                RefreshOutputConfigUi();
            }
            else if (strPacket.Contains("sOZO"))
            {
                ParseNumberPairList(strPacket.Substring(7), "O", "D", (output, value) => SetAt(mOutputConfigVideoMuteStatus, output - 1, value));
                RefreshOutputConfigUi();
            }
            else if (strPacket.Contains("sOLO"))
            {
                ParseNumberPairList(strPacket.Substring(7), "O", "D", (output, value) => SetAt(mOutputConfigPowerSaveStatus, output - 1, value));
                RefreshOutputConfigUi();
            }
            else if (strPacket.Contains("sODO"))
            {
                ParseNumberPairList(strPacket.Substring(7), "O", "D", (output, value) => SetAt(mOutputConfigHdmiModeStatus, output - 1, value));
                RefreshOutputConfigUi();
            }
            else if (strPacket.Contains("sOAO"))
            {
                ParseNumberPairList(strPacket.Substring(7), "O", "A", (output, value) => SetAt(mOutputConfigHdmiAudioStatus, output - 1, value));
                RefreshOutputConfigUi();
            }
            else if (strPacket.Contains("s?OTO"))
            {
                ParseNumberPairList(strPacket.Substring(7), "O", "P", (output, value) => SetAt(mOutputConfigTestPatternStatus, output - 1, value));
                RefreshOutputConfigUi();
                AdvanceSequence(125, SendFanTrayStatusReq);
            }
            else if (strPacket.Contains("s?OZO"))
            {
                ParseNumberPairList(strPacket.Substring(7), "O", "D", (output, value) => SetAt(mOutputConfigVideoMuteStatus, output - 1, value));
                RefreshOutputConfigUi();
                AdvanceSequence(124, SendOutputConfigTestPatternReq);
            }
            else if (strPacket.Contains("s?OLO"))
            {
                ParseNumberPairList(strPacket.Substring(8), "O", "D", (output, value) => SetAt(mOutputConfigPowerSaveStatus, output - 1, value));
                RefreshOutputConfigUi();
                AdvanceSequence(123, SendOutputConfigVideoMuteReq);
            }
            else if (strPacket.Contains("s?ODO"))
            {
                ParseNumberPairList(strPacket.Substring(8), "O", "D", (output, value) => SetAt(mOutputConfigHdmiModeStatus, output - 1, value));
                RefreshOutputConfigUi();
                AdvanceSequence(122, SendOutputConfigPowerSaveReq);
            }
            else if (strPacket.Contains("s?OAO"))
            {
                ParseNumberPairList(strPacket.Substring(8), "O", "A", (output, value) => SetAt(mOutputConfigHdmiAudioStatus, output - 1, value));
                RefreshOutputConfigUi();
                AdvanceSequence(121, SendOutputConfigHdmiModeReq);
            }
            else if (strPacket.Contains("sOSO"))
            {
                // Timing values are stored as the device reports them, per output.
                // SendOutputScalerTimingSet sends the list index plus one, matching that
                // numbering.
                ParseNumberPairList(strPacket.Substring(7), "O", "T", (output, value) => SetAt(mIoConfigControl.mOutputScalerTiming, output - 1, value));
                RefreshScalerOutChannelUi();
            }
            else if (strPacket.Contains("s?OSO"))
            {
                ParseNumberPairList(strPacket.Substring(8), "O", "T", (output, value) => SetAt(mIoConfigControl.mOutputScalerTiming, output - 1, value));
                RefreshScalerOutChannelUi();
                AdvanceSequence(120, SendOutputConfigHdmiAudioReq);
            }
            else if (strPacket.Contains("s?OSLIST"))
            {
                // Splits the timing list into lines and keeps the text after each line's first
                // ".", with leading spaces trimmed. For example, "3.  ABC" becomes "ABC". A line
                // with no "." is kept whole.
                string list = strPacket.Substring(13).Replace("\r!", "");
                mIoConfigControl.mOutputScalerTimingList = list.Split('\r');
                for (int index = 0; index < mIoConfigControl.mOutputScalerTimingList.Length; index++)
                {
                    string timing = mIoConfigControl.mOutputScalerTimingList[index];
                    int dot = timing.IndexOf(".");
                    timing = timing.Substring(dot + 1, timing.Length - 1 - dot);
                    mIoConfigControl.mOutputScalerTimingList[index] = timing.TrimStart();
                }
                RunOnUi(() =>
                {
                    mIoConfigControl.SetTimingListViewUi();
                });
                AdvanceSequence(119, SendOutputScalerTimingSetReq);
            }
            else if (strPacket.Contains("s?SRA"))
            {
                // Removes the numbered labels and splits on "\r" into baud index, parity and stop
                // bits, in that order. The first value goes through SetBaudrateByIndex, and the
                // other two are stored as numbers.
                string[] values = strPacket.Substring(10)
                    .Replace("\r!", "")
                    .Replace("1. Baudrate:", "")
                    .Replace("2. Parity:", "")
                    .Replace("3. Stopbits:", "")
                    .Split('\r');
                SetBaudrateByIndex(int.Parse(values[0]));
                mSettingsWindowControl.mParitybit = int.Parse(values[1]);
                mSettingsWindowControl.mStopbit = int.Parse(values[2]);
                RunOnUi(() =>
                {
                    mSettingsWindowControl.SetRs232UiByResponse();
                    mInfoWindowControl.SetRs232UiByResponse();
                });
                AdvanceSequence(112, SendWifiSsidReq);
            }
            else if (strPacket.Contains("s?WSS"))
            {
                mSettingsWindowControl.mSSID = ValueAfter(strPacket, 9);
                RefreshSettingsWifiUi();
                AdvanceSequence(113, SendWifiPasswordReq);
            }
            else if (strPacket.Contains("s?WPS"))
            {
                mSettingsWindowControl.mWifiPassword = ValueAfter(strPacket, 9);
                RefreshSettingsWifiUi();
                AdvanceSequence(114, SendWifiIpReq);
            }
            else if (strPacket.Contains("s?WIP"))
            {
                mSettingsWindowControl.mWifiIp = ValueAfter(strPacket, 9);
                RefreshSettingsWifiUi();
                AdvanceSequence(115, SendWifiOnOffReq);
            }
            else if (strPacket.Contains("s?WMD"))
            {
                mSettingsWindowControl.mWifiMode = int.Parse(ValueAfter(strPacket, 9));
                RunOnUi(() =>
                {
                    mSettingsWindowControl.SetWifiUiByResponse();
                    mInfoWindowControl.SetWifiUiByResponse();
                });
                AdvanceSequence(116, SendLanSettingReq);
            }
            else if (strPacket.Contains("s?SNA"))
            {
                // Removes the five labels and splits on "\r" into IP, gateway, mask, MAC and
                // keep-alive. The MAC arrives as dotted decimal and is rewritten as dotted hex by
                // FormatMacAddress.
                string[] values = strPacket.Substring(10)
                    .Replace("\r!", "")
                    .Replace("1. IP:", "")
                    .Replace("2. GW:", "")
                    .Replace("3. SM:", "")
                    .Replace("4. MA:", "")
                    .Replace("5. KA:", "")
                    .Split('\r');
                mSettingsWindowControl.mLanIp = values[0];
                mSettingsWindowControl.mLanGw = values[1];
                mSettingsWindowControl.mLanSm = values[2];
                mSettingsWindowControl.mLanMac = "";
                mSettingsWindowControl.mLanMac = FormatMacAddress(values[3]);
                mSettingsWindowControl.mLanKeepAlive = int.Parse(values[4]);
                RunOnUi(() =>
                {
                    mSettingsWindowControl.SetLanUiByResponse();
                    mInfoWindowControl.SetLanUiByResponse();
                });
                AdvanceSequence(117, SendTouchLockSetReq);
            }
            else if (strPacket.Contains("Touch Lock on"))
            {
                mSettingsWindowControl.mbTouchLock = true;
                RunOnUi(() =>
                {
                    mSettingsWindowControl.TouchLockUiByResponse();
                });
                AdvanceSequence(118, SendOutputScalerTimingListReq);
            }
            else if (strPacket.Contains("Touch Lock off"))
            {
                mSettingsWindowControl.mbTouchLock = false;
                RunOnUi(() =>
                {
                    mSettingsWindowControl.TouchLockUiByResponse();
                });
                AdvanceSequence(118, SendOutputScalerTimingListReq);
            }
            else if (strPacket.Contains("sWSS"))
            {
                mSettingsWindowControl.mSSID = ValueAfter(strPacket, 8);
                RefreshSettingsWifiUi();
            }
            else if (strPacket.Contains("sWPS"))
            {
                mSettingsWindowControl.mWifiPassword = ValueAfter(strPacket, 8);
                RefreshSettingsWifiUi();
            }
            else if (strPacket.Contains("sWIP"))
            {
                mSettingsWindowControl.mWifiIp = ValueAfter(strPacket, 8);
                RefreshSettingsWifiUi();
            }
            else if (strPacket.Contains("sSRBR"))
            {
                SetBaudrateByIndex(int.Parse(ValueAfter(strPacket, 9)));
                RunOnUi(() =>
                {
                    mSettingsWindowControl.SetRs232UiByResponse();
                    mInfoWindowControl.SetRs232UiByResponse();
                });
            }
            else if (strPacket.Contains("sSRST"))
            {
                mSettingsWindowControl.mStopbit = int.Parse(ValueAfter(strPacket, 9));
                RunOnUi(() =>
                {
                    mSettingsWindowControl.SetRs232UiByResponse();
                });
            }
            else if (strPacket.Contains("sSRPT"))
            {
                mSettingsWindowControl.mParitybit = int.Parse(ValueAfter(strPacket, 9));
                RunOnUi(() =>
                {
                    mSettingsWindowControl.SetRs232UiByResponse();
                });
            }
            else if (strPacket.Contains("sWMD"))
            {
                mSettingsWindowControl.mWifiMode = int.Parse(ValueAfter(strPacket, 8));
                RunOnUi(() =>
                {
                    mSettingsWindowControl.SetWifiUiByResponse();
                    mInfoWindowControl.SetWifiUiByResponse();
                });
            }
            else if (strPacket.Contains("sSID"))
            {
                // The product ID set echo updates the prefix used for every later reply. Replies
                // that still carry the old prefix will no longer match the prefixed branches.
                mProductID = int.Parse(ValueAfter(strPacket, 8));
                RunOnUi(() =>
                {
                    mSettingsWindowControl.SetProductIDUiByResponse();
                    mInfoWindowControl.SetProductIDUiByResponse();
                });
            }
            else if (strPacket.Contains("sSNKA"))
            {
                mSettingsWindowControl.mLanKeepAlive = int.Parse(ValueAfter(strPacket, 9));
                RunOnUi(() =>
                {
                    mSettingsWindowControl.SetLanUiByResponse();
                });
            }
            else if (strPacket.Contains("sSNIP"))
            {
                mSettingsWindowControl.mLanIp = ValueAfter(strPacket, 9);
                RunOnUi(() =>
                {
                    mSettingsWindowControl.SetLanUiByResponse();
                    mInfoWindowControl.SetLanUiByResponse();
                });
            }
            else if (strPacket.Contains("sSNSM"))
            {
                mSettingsWindowControl.mLanSm = ValueAfter(strPacket, 9);
                RunOnUi(() =>
                {
                    mSettingsWindowControl.SetLanUiByResponse();
                });
            }
            else if (strPacket.Contains("sSNGW"))
            {
                mSettingsWindowControl.mLanGw = ValueAfter(strPacket, 9);
                RunOnUi(() =>
                {
                    mSettingsWindowControl.SetLanUiByResponse();
                });
            }
            else if (strPacket.Contains("sSNMA"))
            {
                mSettingsWindowControl.mLanMac = FormatMacAddress(ValueAfter(strPacket, 9));
                RunOnUi(() =>
                {
                    mSettingsWindowControl.SetLanUiByResponse();
                });
            }
            else if (strPacket.Contains(prefix + "EIST"))
            {
                string strInfo = ValueAfter(strPacket, 8);
                RunOnUi(() =>
                {
                    mEdidWindowControl.SetSelectedExternalOutputInfoUiByReq(strInfo);
                });
            }
            else if (strPacket.Contains(prefix + "ESST"))
            {
                // The first status line replaces the dialog's loading text, and each later line is
                // appended on a new line. The text is read and written on the UI thread, so lines
                // queued in order are appended in order.
                string strStatusPacket = strPacket.Substring(8);
                RunOnUi(() =>
                {
                    string statusText = mEdidWindowControl.mEdidStatusWindow.mEdidStatusText.Text;
                    if (statusText.Contains("Data Loading..."))
                    {
                        statusText = strStatusPacket;
                    }
                    else
                    {
                        statusText += "\n";
                        statusText += strStatusPacket;
                    }
                    mEdidWindowControl.mEdidStatusWindow.mEdidStatusText.Text = statusText;
                });
            }
            else if (strPacket.Contains(prefix + "s?PCV"))
            {
                VideoPresetChannelsPacketProc(strPacket.Substring(8));
            }
            else if (strPacket.Contains(prefix + "s?PCA"))
            {
                AudioPresetChannelsPacketProc(strPacket.Substring(8));
            }
            else if (strPacket.Contains(prefix + "sAVO") && 20 > strPacket.Length)
            {
                int output;
                int volume;
                ParseNumberPair(strPacket.Substring(7), "O", "V", out output, out volume);
                SetAt(mAudioMatrixVolumes, output - 1, volume);
            }
            else if (strPacket.Contains(prefix + "s?AVO") && 20 < strPacket.Length)
            {
                // Each stored pair queues its own UI refresh, so a list of n outputs refreshes the
                // volume view n times.
                ParseNumberPairList(strPacket.Substring(8), "O", "V", (output, volume) =>
                {
                    SetAt(mAudioMatrixVolumes, output - 1, volume);
                    RunOnUi(() =>
                    {
                        mIoConfigControl.AudioVolumeUiByPageChange();
                    });
                });
            }
            else if (strPacket.Contains(prefix + "sVNI"))
            {
                // Updates both the reported name and CreateWindow's edit copy. A name that comes
                // back from the device therefore no longer counts as an unsent change in
                // SendAllVideoInputNameEdit.
                int input;
                string name = ParseIndexedName(strPacket.Substring(7), "I", out input);
                SetAt(mStrVideoInputNames, input - 1, name);
                SetAt(mCreateWindowControl.mStrVideoInputNamesTemp, input - 1, name);
                RunOnUi(() =>
                {
                    mCreateWindowControl.SetInputNamesUi();
                    mCreateWindowControl.SetVideoNameEditUibyPageChange_inEdit();
                    mPresetWindowControl.SetInputNamesUi();
                });
            }
            else if (strPacket.Contains(prefix + "sVNO"))
            {
                int output;
                string name = ParseIndexedName(strPacket.Substring(7), "O", out output);
                SetAt(mStrVideoOutputNames, output - 1, name);
                SetAt(mCreateWindowControl.mStrVideoOutputNamesTemp, output - 1, name);
                RunOnUi(() =>
                {
                    mCreateWindowControl.SetOutputNamesUi();
                    mCreateWindowControl.SetVideoNameEditUibyPageChange_inEdit();
                    mPresetWindowControl.SetOutputNamesUi();
                });
            }
            else if (strPacket.Contains(prefix + "sANI"))
            {
                int input;
                string name = ParseIndexedName(strPacket.Substring(7), "I", out input);
                SetAt(mStrAudioInputNames, input - 1, name);
                SetAt(mCreateWindowControl.mStrAudioInputNamesTemp, input - 1, name);
                RunOnUi(() =>
                {
                    mCreateWindowControl.SetInputNamesUi();
                    mCreateWindowControl.SetAudioNameEditUibyPageChange_inEdit();
                    mPresetWindowControl.SetInputNamesUi();
                });
            }
            else if (strPacket.Contains(prefix + "sANO"))
            {
                int output;
                string name = ParseIndexedName(strPacket.Substring(7), "O", out output);
                SetAt(mStrAudioOutputNames, output - 1, name);
                SetAt(mCreateWindowControl.mStrAudioOutputNamesTemp, output - 1, name);
                RunOnUi(() =>
                {
                    mCreateWindowControl.SetOutputNamesUi();
                    mCreateWindowControl.SetAudioNameEditUibyPageChange_inEdit();
                    mPresetWindowControl.SetOutputNamesUi();
                });
            }
            else if (strPacket.Contains(prefix + "sPNV"))
            {
                int preset;
                string name = ParseIndexedName(strPacket.Substring(7), "V", out preset);
                SetAt(mStrVideoPresetNames, preset - 1, name);
                RunOnUi(() =>
                {
                    mPresetWindowControl.SetPresetListviewUiByResponse(true);
                });
            }
            else if (strPacket.Contains(prefix + "sPNA"))
            {
                int preset;
                string name = ParseIndexedName(strPacket.Substring(7), "A", out preset);
                SetAt(mStrAudioPresetNames, preset - 1, name);
                RunOnUi(() =>
                {
                    mPresetWindowControl.SetPresetListviewUiByResponse(false);
                });
            }
            else if (strPacket.Contains(prefix + "#I") && 15 >= strPacket.Length)
            {
                InputStatusPacketProc(strPacket.Substring(5));
            }
            else if (strPacket.Contains(prefix + "#O") && 15 >= strPacket.Length)
            {
                OutputStatusPacketProc(strPacket.Substring(5));
            }
            else if (strPacket.Contains(prefix + "sVCI") && 20 > strPacket.Length)
            {
                int input;
                int output;
                ParseNumberPair(strPacket.Substring(7), "I", "O", out input, out output);
                SetAt(mVideoChannelStatus, output - 1, input);
                RunOnUi(() =>
                {
                    mCreateWindowControl.SetChannelStatusUi();
                    mInfoWindowControl.SetVideoChannelUiByPageChange();
                });
            }
            else if (strPacket.Contains(prefix + "IFST"))
            {
                ChannelInfoPacketProc(strPacket.Substring(8));
            }
            else if (strPacket.Contains(prefix + "sVCI"))
            {
                VideoChannelsPacketProc(strPacket.Substring(7));
            }
            else if (strPacket.Contains(prefix + "sCI"))
            {
                VideoChannelsPacketProc(strPacket.Substring(6));
            }
            else if (strPacket.Contains(prefix + "sACI") && 20 > strPacket.Length)
            {
                int input;
                int output;
                ParseNumberPair(strPacket.Substring(7), "I", "O", out input, out output);
                SetAt(mAudioChannelStatus, output - 1, input);
                RunOnUi(() =>
                {
                    mCreateWindowControl.SetChannelStatusUi();
                    mInfoWindowControl.SetAudioChannelUiByPageChange();
                    if (1 == MainTab.SelectedIndex)
                    {
                        mPresetWindowControl.PresetCallResponse();
                    }
                });
            }
            else if (strPacket.Contains(prefix + "sACI"))
            {
                AudioChannelsPacketProc(strPacket.Substring(7));
            }
        }

        /// <summary>
        /// Handles the startup chain one step at a time: only the reply awaited by the current
        /// mPacketID is acted on, and it sends the next query. Outside steps 99–111, full
        /// preset-name lists still update the names, and update the preset-save window when
        /// mPacketID is 301 or 302.
        /// </summary>
        private void ParseSequencePacket(string strPacket, string prefix)
        {
            if (99 == mPacketID)
            {
                // The length check ignores longer packets that happen to contain the version text.
                if (strPacket.Contains("VERSION:MAX-") && 30 > strPacket.Length)
                {
                    string version = strPacket.Substring(6);
                    mStrVersion = version.Replace("!", "");
                    mStrVersion = mStrVersion.Replace("VERSION:", "");
                    // mIO_Count has to be parsed before the Init calls below, because they size
                    // every per-port array from it. Those arrays are therefore ready before any
                    // per-port reply arrives.
                    VersionPacketProc(version);
                    InitInputOutputPortStatus();
                    InputOutputName();
                    InitAvChannelStatus();
                    InitAvPresetChannelStatus();
                    InitOutputConfigStatus();
                    RunOnUi(() =>
                    {
                        mCreateWindowControl.InitApplyStatusValue();
                        mCreateWindowControl.SetUibyMaxPageChange();
                        mCreateWindowControl.SetUibyMaxPageChange_inEdit();
                        mPresetWindowControl.SetUibyMaxPageChange();
                        mEdidWindowControl.SetUibyMaxPageChange();
                        mSettingsWindowControl.SetUibyMaxPageChange();
                        mInfoWindowControl.SetVersionUIByResponse();
                        mInfoWindowControl.SetUibyMaxPageChange();
                        mInfoWindowControl.SetIOUiByMaxPageChange();
                        mIoConfigControl.ScalerOutChannelUiByMaxPageChange();
                        mIoConfigControl.OutputConfigUiByMaxPageChange();
                        mIoConfigControl.AudioVolumeUiByMaxPageChange();
                        mMainTabButtons[6].Background = mBrTransparent;
                        // After a reconnect that follows a firmware upgrade, the user stays on the
                        // current tab. Otherwise the view jumps to the first tab. Either way the
                        // device tabs are enabled.
                        if (mFirmUpConnFlag)
                        {
                            mFirmUpConnFlag = false;
                        }
                        else
                        {
                            MainTab.SelectedIndex = 0;
                            mMainTabButtons[MainTab.SelectedIndex].Background = mBrSelected;
                        }
                        EnableMainTab();
                    });
                    SendProductIDReq();
                }
            }
            else if (100 == mPacketID)
            {
                if (strPacket.Contains("s?SID"))
                {
                    mProductID = int.Parse(ValueAfter(strPacket, 9));
                    RunOnUi(() =>
                    {
                        mSettingsWindowControl.SetProductIDUiByResponse();
                        mInfoWindowControl.SetProductIDUiByResponse();
                    });
                    SendAllInputStatusReq();
                }
            }
            else if (101 == mPacketID)
            {
                // Only status lists longer than 15 characters count here. Single-port replies have
                // already been handled by ParseResponsePacket.
                if (strPacket.Contains(prefix + "#I") && 15 < strPacket.Length)
                {
                    AllInputStatusPacketProc(strPacket.Substring(5));
                    SendAllOutputStatusReq();
                }
            }
            else if (102 == mPacketID)
            {
                if (strPacket.Contains(prefix + "#O") && 15 < strPacket.Length)
                {
                    AllOutStatusPacketProc(strPacket.Substring(5));
                    SendAllVideoInputNamesReq();
                }
            }
            else if (103 == mPacketID)
            {
                if (strPacket.Contains(prefix + "s?VNIALL"))
                {
                    VideoInputNamesPacketProc(strPacket.Substring(13));
                    SendAllVideoOutputNamesReq();
                }
            }
            else if (104 == mPacketID)
            {
                if (strPacket.Contains(prefix + "s?VNOALL"))
                {
                    VideoOutputNamesPacketProc(strPacket.Substring(13));
                    SendAllAudioInputNamesReq();
                }
            }
            else if (105 == mPacketID)
            {
                if (strPacket.Contains(prefix + "s?ANIALL"))
                {
                    AudioInputNamesPacketProc(strPacket.Substring(13));
                    SendAllAudioOutputNamesReq();
                }
            }
            else if (106 == mPacketID)
            {
                if (strPacket.Contains(prefix + "s?ANOALL"))
                {
                    AudioOutputNamesPacketProc(strPacket.Substring(13));
                    SendAllVideoChannelReq();
                }
            }
            else if (107 == mPacketID)
            {
                if (strPacket.Contains(prefix + "s?V"))
                {
                    VideoChannelsPacketProc(strPacket.Substring(7));
                    SendAllAudioChannelReq();
                }
            }
            else if (108 == mPacketID)
            {
                if (strPacket.Contains(prefix + "s?A"))
                {
                    AudioChannelsPacketProc(strPacket.Substring(7));
                    // From here on the Send methods do not set mPacketID, so each step sets the
                    // next value explicitly before sending.
                    mPacketID = 109;
                    SendAllVideoPresetNameReq();
                }
            }
            else if (109 == mPacketID)
            {
                if (strPacket.Contains(prefix + "s?PNVALL"))
                {
                    VideoPresetNamesPacketProc(strPacket.Substring(12));
                    mPacketID = 110;
                    SendAllAudioPresetNameReq();
                }
            }
            else if (110 == mPacketID)
            {
                if (strPacket.Contains(prefix + "s?PNAALL"))
                {
                    AudioPresetNamesPacketProc(strPacket.Substring(12));
                    mPacketID = 111;
                    SendEdidListReq();
                }
            }
            else if (111 == mPacketID)
            {
                if (strPacket.Contains(prefix + "s?ELIST"))
                {
                    // Splits the EDID list into lines and keeps each line's text after its first
                    // space. A line with no space is kept whole.
                    string list = strPacket.Substring(12).Replace("\r!", "");
                    mEdidWindowControl.mInternalEdidList = list.Split('\r');
                    for (int index = 0; index < mEdidWindowControl.mInternalEdidList.Length; index++)
                    {
                        string edid = mEdidWindowControl.mInternalEdidList[index];
                        mEdidWindowControl.mInternalEdidList[index] = edid.Substring(edid.IndexOf(' ') + 1);
                    }
                    RunOnUi(() =>
                    {
                        mEdidWindowControl.SetInternalEdidListViewUi();
                    });
                    mPacketID = 112;
                    SendRs232SettingReq();
                }
            }
            else if (strPacket.Contains(prefix + "s?PNVALL"))
            {
                VideoPresetNamesPacketProc(strPacket.Substring(12));
                if (301 == mPacketID)
                {
                    RunOnUi(() =>
                    {
                        mCreateWindowControl.mPresetSaveWindow.SetPresetListviewUi(mStrVideoPresetNames);
                    });
                }
            }
            else if (strPacket.Contains(prefix + "s?PNAALL"))
            {
                AudioPresetNamesPacketProc(strPacket.Substring(12));
                if (302 == mPacketID)
                {
                    RunOnUi(() =>
                    {
                        mCreateWindowControl.mPresetSaveWindow.SetPresetListviewUi(mStrAudioPresetNames);
                    });
                }
            }
        }

        /// <summary>
        /// Reads the text between the first "-" and the first "-V" as the port count. For example,
        /// "VERSION:MAX-16-V" followed by the rest gives 16.
        /// </summary>
        public void VersionPacketProc(string strVersion)
        {
            int start = strVersion.IndexOf("-");
            int end = strVersion.IndexOf("-V");
            string count = strVersion.Substring(start + 1, end - 1 - start);
            mIO_Count = int.Parse(count);
        }

        /// <summary>
        /// Processes each comma-separated item as its own single status, adding back the "!" that
        /// ParseNumberPair needs. The last item already ends with "!". For example,
        /// "I001C10,I002C35!" gives port 1 = 1 and port 2 = 2.
        /// </summary>
        public void AllInputStatusPacketProc(string strInputStatus)
        {
            while (true)
            {
                int comma = strInputStatus.IndexOf(",");
                if (-1 == comma)
                {
                    InputStatusPacketProc(strInputStatus);
                    return;
                }
                string item = strInputStatus.Substring(0, comma) + "!";
                strInputStatus = strInputStatus.Substring(comma + 1);
                InputStatusPacketProc(item);
            }
        }

        /// <summary>
        /// Maps device status codes into bands: 0–20 gives 1, 30–40 gives 2, 50–70 gives 3, and
        /// anything else, including codes in the gaps, gives 0.
        /// </summary>
        private static int PortStatusFromCode(int code)
        {
            if (0 <= code && 20 >= code)
            {
                return 1;
            }
            if (30 <= code && 40 >= code)
            {
                return 2;
            }
            if (50 <= code && 70 >= code)
            {
                return 3;
            }
            return 0;
        }

        /// <summary>
        /// Parses an item such as "I003C10!" into port 3 with code 10, stores band 1 at index 2,
        /// and refreshes that one port on both tabs. Ports outside the array are ignored.
        /// </summary>
        public void InputStatusPacketProc(string strInputPacket)
        {
            int nInputNum;
            int code;
            ParseNumberPair(strInputPacket, "I", "C", out nInputNum, out code);
            if (!IsIndexInRange(mInputPortStatus, nInputNum - 1))
            {
                return;
            }
            mInputPortStatus[nInputNum - 1] = PortStatusFromCode(code);
            RunOnUi(() =>
            {
                mCreateWindowControl.SetInputPortStatusUiAt(nInputNum - 1);
                mInfoWindowControl.SetInputPortStatusUiAt(nInputNum - 1);
            });
        }

        public void AllOutStatusPacketProc(string strOutputStatus)
        {
            while (true)
            {
                int comma = strOutputStatus.IndexOf(",");
                if (-1 == comma)
                {
                    OutputStatusPacketProc(strOutputStatus);
                    return;
                }
                string item = strOutputStatus.Substring(0, comma) + "!";
                strOutputStatus = strOutputStatus.Substring(comma + 1);
                OutputStatusPacketProc(item);
            }
        }

        /// <summary>
        /// The same as InputStatusPacketProc, applied to output items such as "O002C55!", which
        /// stores band 3 at index 1.
        /// </summary>
        public void OutputStatusPacketProc(string strOutputPacket)
        {
            int nOutputNum;
            int code;
            ParseNumberPair(strOutputPacket, "O", "C", out nOutputNum, out code);
            if (!IsIndexInRange(mOutputPortStatus, nOutputNum - 1))
            {
                return;
            }
            mOutputPortStatus[nOutputNum - 1] = PortStatusFromCode(code);
            RunOnUi(() =>
            {
                mCreateWindowControl.SetOutputPortStatusUiAt(nOutputNum - 1);
                mInfoWindowControl.SetOutputPortStatusUiAt(nOutputNum - 1);
            });
        }

        /// <summary>
        /// Removes every quote and "!" and splits on commas, so names containing commas would be
        /// split apart. The result has one entry per comma-separated field.
        /// </summary>
        private static string[] SplitNames(string names)
        {
            names = names.Replace("\"", "");
            names = names.Replace("!", "");
            return names.Split(',');
        }

        /// <summary>
        /// Replaces the whole array instead of copying into it, so its length becomes the number of
        /// names in the reply.
        /// </summary>
        public void VideoInputNamesPacketProc(string strInputNames)
        {
            mStrVideoInputNames = SplitNames(strInputNames);
            RunOnUi(() =>
            {
                mCreateWindowControl.SetInputNamesUi();
                mCreateWindowControl.SetInputNameUi_inNameEdit();
                mCreateWindowControl.SetVideoNameEditUibyPageChange_inEdit();
                mPresetWindowControl.SetInputNamesUi();
            });
        }

        public void VideoOutputNamesPacketProc(string strOutputNames)
        {
            mStrVideoOutputNames = SplitNames(strOutputNames);
            RunOnUi(() =>
            {
                mCreateWindowControl.SetOutputNamesUi();
                mCreateWindowControl.SetOutputNameUi_inNameEdit();
                mCreateWindowControl.SetVideoNameEditUibyPageChange_inEdit();
                mPresetWindowControl.SetOutputNamesUi();
            });
        }

        public void AudioInputNamesPacketProc(string strInputNames)
        {
            mStrAudioInputNames = SplitNames(strInputNames);
            RunOnUi(() =>
            {
                mCreateWindowControl.SetInputNamesUi();
                mCreateWindowControl.SetInputNameUi_inNameEdit();
                mCreateWindowControl.SetAudioNameEditUibyPageChange_inEdit();
                mPresetWindowControl.SetInputNamesUi();
            });
        }

        public void AudioOutputNamesPacketProc(string strOutputNames)
        {
            mStrAudioOutputNames = SplitNames(strOutputNames);
            RunOnUi(() =>
            {
                mCreateWindowControl.SetOutputNamesUi();
                mCreateWindowControl.SetOutputNameUi_inNameEdit();
                mCreateWindowControl.SetAudioNameEditUibyPageChange_inEdit();
                mPresetWindowControl.SetOutputNamesUi();
            });
        }

        /// <summary>
        /// Each pair stores its input at output - 1. Outputs out of range are skipped by SetAt. The
        /// preset window is refreshed only when it is the selected tab (index 1).
        /// </summary>
        public void VideoChannelsPacketProc(string strVideoChannels)
        {
            ParseNumberPairList(strVideoChannels, "I", "O", (input, output) => SetAt(mVideoChannelStatus, output - 1, input));
            RunOnUi(() =>
            {
                mCreateWindowControl.SetChannelStatusUi();
                mInfoWindowControl.SetVideoChannelUiByPageChange();
                if (1 == MainTab.SelectedIndex)
                {
                    mPresetWindowControl.PresetCallResponse();
                }
            });
        }

        public void AudioChannelsPacketProc(string strAudioChannels)
        {
            ParseNumberPairList(strAudioChannels, "I", "O", (input, output) => SetAt(mAudioChannelStatus, output - 1, input));
            RunOnUi(() =>
            {
                mCreateWindowControl.SetChannelStatusUi();
                mInfoWindowControl.SetAudioChannelUiByPageChange();
                if (1 == MainTab.SelectedIndex)
                {
                    mPresetWindowControl.PresetCallResponse();
                }
            });
        }

        /// <summary>
        /// Rewrites each "-&gt; " marker as a bullet and removes every "!" before showing the text
        /// in the modal dialog opened by SendVideoChannelInfoReq.
        /// </summary>
        public void ChannelInfoPacketProc(string strInfoPacket)
        {
            strInfoPacket = strInfoPacket.Replace("-> ", "● ");
            strInfoPacket = strInfoPacket.Replace("!", "");
            RunOnUi(() =>
            {
                mChannelInfoWindow.InfoText.Text = strInfoPacket;
            });
        }

        /// <summary>
        /// Replaces the preset name array with the parsed list, so its length follows the reply
        /// rather than PresetCount.
        /// </summary>
        public void VideoPresetNamesPacketProc(string strPresetNames)
        {
            mStrVideoPresetNames = SplitNames(strPresetNames);
            RunOnUi(() =>
            {
                mPresetWindowControl.SetPresetListviewUiByResponse(true);
            });
        }

        public void AudioPresetNamesPacketProc(string strPresetNames)
        {
            mStrAudioPresetNames = SplitNames(strPresetNames);
            RunOnUi(() =>
            {
                mPresetWindowControl.SetPresetListviewUiByResponse(false);
            });
        }

        /// <summary>
        /// The two characters after the tag give the preset number, and Substring(4) skips the tag,
        /// those two digits and one more character. Each following I/O pair sets one cell and marks
        /// the preset as reported, but only when both the preset and the output are in range.
        /// </summary>
        public void VideoPresetChannelsPacketProc(string strPackets)
        {
            strPackets = strPackets.Replace("!", "");
            int preset = int.Parse(strPackets.Substring(1, 2));
            strPackets = strPackets.Substring(4);
            ParseNumberPairList(strPackets, "I", "O", (input, output) =>
            {
                if (IsPresetChannelInRange(mVideoPresetChannelStatus, preset - 1, output - 1)
                    && IsIndexInRange(mVideoPresetResFlag, preset - 1))
                {
                    mVideoPresetChannelStatus[preset - 1, output - 1] = input;
                    mVideoPresetResFlag[preset - 1] = true;
                }
            });
            RunOnUi(() =>
            {
                mPresetWindowControl.SetPresetChannelStatusUibyResponse();
            });
        }

        public void AudioPresetChannelsPacketProc(string strPackets)
        {
            strPackets = strPackets.Replace("!", "");
            int preset = int.Parse(strPackets.Substring(1, 2));
            strPackets = strPackets.Substring(4);
            ParseNumberPairList(strPackets, "I", "O", (input, output) =>
            {
                if (IsPresetChannelInRange(mAudioPresetChannelStatus, preset - 1, output - 1)
                    && IsIndexInRange(mAudioPresetResFlag, preset - 1))
                {
                    mAudioPresetChannelStatus[preset - 1, output - 1] = input;
                    mAudioPresetResFlag[preset - 1] = true;
                }
            });
            RunOnUi(() =>
            {
                mPresetWindowControl.SetPresetChannelStatusUibyResponse();
            });
        }

        /// <summary>
        /// Counts 10 ms sleeps and sends a "*999H000" keep-alive after 298 of them, roughly every
        /// three seconds. The count is held at zero unless the connection type is TCP and no
        /// firmware upgrade is running.
        /// </summary>
        private void Thread_KeepAliveProc()
        {
            int ticks = 0;
            while (!mbKeepAliveThreadFlag)
            {
                Thread.Sleep(10);
                ticks++;
                if (1 != mManagerSettingsControl.mConnectedType)
                {
                    ticks = 0;
                }
                if (mFirmUpFlag)
                {
                    ticks = 0;
                }
                if (298 <= ticks)
                {
                    SendDataToDevice("*999H000!\r");
                    ticks = 0;
                }
            }
        }

        /// <summary>
        /// Creates the Log folder under the application base directory if it is missing. LogWrite
        /// creates it again if it disappears later.
        /// </summary>
        public void InitLogFileDir()
        {
            mLogPath = AppDomain.CurrentDomain.BaseDirectory + "Log";
            DirectoryInfo directory = new DirectoryInfo(mLogPath);
            if (!directory.Exists)
            {
                directory.Create();
            }
        }

        /// <summary>
        /// Appends one "[timestamp] text" line to a log file named after today's date in yyyyMMdd
        /// form, so a new file starts each day. Any I/O error is swallowed and the line is lost.
        /// </summary>
        public void LogWrite(string str)
        {
            string path = mLogPath + "\\Log_" + DateTime.Today.ToString("yyyyMMdd") + ".log";
            DirectoryInfo directory = new DirectoryInfo(mLogPath);
            FileInfo file = new FileInfo(path);
            try
            {
                if (!directory.Exists)
                {
                    Directory.CreateDirectory(mLogPath);
                }

                string line = string.Format("[{0}] {1}", DateTime.Now, str);
                if (!file.Exists)
                {
                    using (StreamWriter writer = new StreamWriter(path))
                    {
                        writer.WriteLine(line);
                    }
                }
                else
                {
                    using (StreamWriter writer = File.AppendText(path))
                    {
                        writer.WriteLine(line);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
