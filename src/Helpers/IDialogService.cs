/*
 * Interface for showing a message given as a string.
 */
namespace ScanWinUi.Helpers
{
    public interface IDialogService
    {
        void ShowMessage(string message);
    }
}
