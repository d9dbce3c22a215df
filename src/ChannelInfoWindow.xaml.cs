/*
 * Dialog that looks up nine named TextBlocks when it is constructed, so other code can write
 * channel details into them by index. The close button only closes the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace CyroNex
{
    /// <summary>
    /// ChannelInfoWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ChannelInfoWindow : Window
    {
        public TextBlock[] mInfoText = new TextBlock[9];

        public ChannelInfoWindow()
        {
            InitializeComponent();
         
            InitControls();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public void InitControls()
        {
           
            string sStr = "";
            for (int i = 0; i < 9; i++)
            {
                sStr = "InfoText";
                sStr += (i + 1).ToString();
                // FindName returns null if the XAML has no element named InfoText1 through
                // InfoText9, and that array entry then stays null.
                mInfoText[i] = (TextBlock)this.FindName(sStr);
            }
        }
    }
}
