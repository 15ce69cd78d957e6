/*
 * Shows a message to the user with a caption, buttons and an image.
 */
using System.Windows;

namespace GalviNor.Common.Presentation
{
    public interface IDialogService
    {
        void ShowMessageBox(string message, string caption, MessageBoxButton button, MessageBoxImage image);
    }
}
