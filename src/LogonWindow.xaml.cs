/*
 * Logon dialog that succeeds only when the hash codes of the entered ID and password equal mIdHash
 * and mPwHash. The constructor zeroes both values, so the caller must assign the expected hashes
 * before showing the window.
 */
using System.Windows;

namespace CyroNex
{
    /// <summary>
    /// LogonWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LogonWindow : Window
    {
        public int mIdHash;
        public int mPwHash;

        public LogonWindow()
        {
            InitializeComponent();
            InitControls();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ID_Text.Focus();
        }
        public void InitControls()
        {
            mIdHash = 0;
            mPwHash = 0;
        }

        private void Logon_Button_Click(object sender, RoutedEventArgs e)
        {
            string EditIDText = ID_Text.Text;
            string EditPWText = PW_Text.Password;

            // Empty fields are rejected first and focus moves to the field that is empty, so only
            // non-empty strings are hashed.
            if (0 == EditIDText.Length)
            {
                MessageBox.Show("ID cannot be used as an empty value.", "Alert");
                ID_Text.Focus();
                return;
            }
            if (0 == EditPWText.Length)
            {
                MessageBox.Show("Password cannot be used as an empty value.", "Alert");
                PW_Text.Focus();
                return;
            }

            int idHash = EditIDText.GetHashCode();
            int pwHash = EditPWText.GetHashCode();

            // Both hashes must match. On a mismatch the dialog stays open for another attempt and
            // DialogResult is left unset.
            if (idHash == mIdHash &&
                pwHash == mPwHash)
            {
                this.DialogResult = true;

                Close();
            }
            else
            {
                MessageBox.Show("Logon failed.\nPlease check your ID or password.", "Alert");
            }
        }
    }
}
