/*
 * Asks for a folder name and returns it through FolderName when ShowDialog returns true.
 */
using System.Windows;

namespace GoogleDriveFileChooser
{
    public partial class FolderNameDialog : Window
    {
        public string FolderName { get; private set; }

        public FolderNameDialog()
        {
            InitializeComponent();
        }

        private void AcceptButton_Click(object sender, RoutedEventArgs e)
        {
            // A blank or whitespace-only name keeps the dialog open, and an accepted name is
            // stored trimmed.
            if (string.IsNullOrWhiteSpace(FolderNameTextBox.Text))
            {
                MessageBox.Show("The name of the folder cannot be empty.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            FolderName = FolderNameTextBox.Text.Trim();
            // Setting DialogResult closes the window.
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
