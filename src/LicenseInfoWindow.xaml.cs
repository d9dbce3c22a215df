/*
 * Shows a modal dialog with the encoded machine ID taken from the owning main window, takes a
 * license key, and closes with DialogResult true only when the key passes validation. The caller
 * must set mMainWindow before the window loads, because both the load handler and the validation
 * read strings from it. Validation compares twelve characters from the key's dash-separated groups
 * against every third character of the main window's ID hash, then applies an optional month-based
 * expiry read from other characters of the key. Any exception while parsing the key counts as an
 * invalid key.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Text;

namespace CyroNex
{
    /// <summary>
    /// LicenseInfoWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LicenseInfoWindow : Window
    {
        public MainWindow mMainWindow;

        public LicenseInfoWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Ensures the ID box is filled only on the first Loaded event, so a later Loaded does not
        /// overwrite it.
        /// </summary>
        public bool mbOnce = true;
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (true == mbOnce)
            {
                mbOnce = false;

                Edit_ID.Text = mMainWindow.mWindowEncID;
            }
        }

        private bool IsValidLicense()
        {
            bool bFlag = false;

            try
            {
                string strKey = Edit_LicenseKey.Text;
                // Only the first four characters are kept as the prefix; a key shorter than four
                // characters makes Substring throw, which the catch turns into false.
                strKey = strKey.Substring(0, 4);
                string[] tokens = Edit_LicenseKey.Text.Split('-');

                string strLicense = Edit_LicenseKey.Text.Replace("-", "");
                strLicense = strLicense.Replace("MICX", "");

                string strIdEncHash = mMainWindow.mWindowIdEncHash;
                byte[] ascii;
                ascii = Encoding.UTF8.GetBytes(strLicense.Substring(0, 1));
                // The limit year is (first character code minus 70) times ten, plus 2000, plus
                // (last character code minus 70), using the dash-free key with the "MICX" text
                // removed; the month is built the same way with an offset of 73, taking
                // tokens[2][4] for the tens and tokens[1][5] for the ones.
                int limitYear = ((int)ascii[0]) - 70;
                limitYear *= 10;
                limitYear += 2000;
                ascii = Encoding.UTF8.GetBytes(strLicense.Substring(strLicense.Length - 1, 1));
                limitYear += ((int)ascii[0]) - 70;
                ascii = Encoding.UTF8.GetBytes(tokens[2].Substring(4, 1));
                int limitMonth = ((int)ascii[0]) - 73;
                limitMonth *= 10;
                ascii = Encoding.UTF8.GetBytes(tokens[1].Substring(5, 1));
                limitMonth += ((int)ascii[0]) - 73;

                // Groups one to three are cut to four characters each and joined into the
                // twelve-character string that is compared; tokens[0] is not compared, and a key
                // with fewer than four groups throws here and is rejected.
                tokens[1] = tokens[1].Substring(0, 4);
                tokens[2] = tokens[2].Substring(0, 4);
                tokens[3] = tokens[3].Substring(0, 4);
                string licenseKey = tokens[1] + tokens[2] + tokens[3];

                if (strKey == "MICX")
                {
                    int idx = 0;
                    // n takes the values 3, 6, up to 36, which gives twelve positions, one for
                    // each licenseKey character. Any mismatch ends with false, and a hash shorter
                    // than 37 characters throws. If the prefix is not "MICX", bFlag stays false.
                    for (int n = 3; n < 37; n += 3)
                    {
                        if (licenseKey[idx] != strIdEncHash[n])
                        {
                            bFlag = false;
                            break;
                        }
                        bFlag = true;
                        ++idx;
                    }
                }

                if (true == bFlag)
                {
                    //기한제한 Test 
                    if (2000 != limitYear || 0 != limitMonth)
                    {
                        // Year 2000 with month 0 means the key has no limit. Otherwise the key
                        // stays valid through the limit month and is rejected from the first day
                        // of the next month. A month outside 1 to 12 throws and is rejected.
                        DateTime nowTime = new DateTime(limitYear, limitMonth, 1);
                        DateTime laterTime = nowTime.AddMonths(1).AddDays(0);

                        int result = DateTime.Compare(DateTime.Now.Date, laterTime);
                        if (result >= 0)
                        {
                            bFlag = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                bFlag = false;
            }

            return bFlag;
        }

        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            // An empty key is rejected before any parsing is attempted.
            if (0 < Edit_LicenseKey.Text.Length && true == IsValidLicense())
            {
                this.DialogResult = true;

                Close();
            }
            else
            {
                MessageBox.Show("The license key is invalid. Please re - enter.", "Alert");
                // On failure the dialog stays open so the key can be entered again.
                Edit_LicenseKey.Focus();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;

            Close();
        }
    }
}
