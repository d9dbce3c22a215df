/*
 * WPF window code-behind that only builds its XAML-defined content and closes itself from a button
 * click.
 */
using System.Windows;

namespace CyroNex
{
    /// <summary>
    /// EdidStatusWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EdidStatusWindow : Window
    {
        public EdidStatusWindow()
        {
            // Builds the XAML-defined controls; named controls can't be used before this runs.
            InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
