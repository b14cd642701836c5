/*
 * Shows a message in a modal box titled Error, with an error icon and one OK button.
 */
using System.Windows;

namespace ScanWinUi.Helpers
{
    public class DialogService : IDialogService
    {
        public void ShowMessage(string message)
        {
            MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
