/*
 * Lets the user pick one of MainWindow.PresetCount preset slots and type a name for saving into
 * it. The owner calls SetPresetListviewUi with the current names and shows the window as a dialog.
 * Choosing a row copies its name into the text box for editing. OK requires a selected row and a
 * non-empty name, then stores them in mSelectedNum and mSelectedName and returns DialogResult true
 * for the owner to read.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CyroNex
{
    /// <summary>
    /// PresetSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PresetSaveWindow : Window
    {
        /// <summary>
        /// Fixed at PresetCount entries; indexes line up with the list view rows.
        /// </summary>
        public PresetNameItem[] mPresetNameItems = new PresetNameItem[MainWindow.PresetCount];
        public MainWindow mMainWindow;
        /// <summary>
        /// One-based slot number, so the first row gives 1.
        /// </summary>
        public int mSelectedNum = 0;
        public string mSelectedName = null;

        public PresetSaveWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        public void InitControls()
        {
        }

        /// <summary>
        /// strPresetNames needs at least PresetCount entries, since every index up to PresetCount -
        /// 1 is read.
        /// </summary>
        public void SetPresetListviewUi(string[] strPresetNames)
        {
            if (0 < PresetListView.Items.Count)
            {
                // ItemsSource is cleared first because WPF does not allow Items.Clear while the
                // list is bound to a source.
                PresetListView.ItemsSource = null;
                PresetListView.Items.Clear();
            }

            for (int nIndex = 0; nIndex < MainWindow.PresetCount; nIndex++)
            {
                var item = new PresetNameItem();
                item.Num = nIndex + 1;
                item.Name = strPresetNames[nIndex];
                // The same array is refilled on each call rather than replaced.
                mPresetNameItems[nIndex] = item;
            }

            PresetListView.ItemsSource = mPresetNameItems;
        }

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            int nCurSelect = PresetListView.SelectedIndex;
            if (-1 == nCurSelect)
            {
                MessageBox.Show("You must select a [Preset] to save.", "Alert");
                return;
            }

            mSelectedName = PresetNameTextBox.Text;
            // Converts the zero-based row to the slot number: row 0 gives slot 1.
            mSelectedNum = nCurSelect + 1;
            // The name is taken from the text box, so the user may keep the old name or type a new
            // one.
            if (mSelectedName.Length == 0)
            {
                MessageBox.Show("The [Preset] name cannot be used as a empty value.", "Alert");
                PresetNameTextBox.Focus();
                return;
            }

			this.DialogResult = true;
			this.Close();
        }

        private void PresetListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nCurSelect = PresetListView.SelectedIndex;
            if (-1 == nCurSelect)
            {
                return;
            }
            // The row index also indexes mPresetNameItems, since the array is the list's
            // ItemsSource.
            PresetNameTextBox.Text = mPresetNameItems[nCurSelect].Name;
            PresetNameTextBox.Focus();
        }

        public class PresetNameItem
        {
            public int Num
            {
                get;set;
            }
            public string Name
            {
                get;set;
            }
        }
    }
}
