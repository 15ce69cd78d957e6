/*
 * Records each message-box request, in call order, as a (message, caption, button, image) tuple
 * instead of showing it. Tests can then assert which dialogs the service raised and with which
 * arguments.
 */
using System.Collections.Generic;
using System.Windows;

using GalviNor.Common.Presentation;

namespace DatabaseAccess.Tests
{
    public class RecordingDialogService : IDialogService
    {
        public List<(string, string, MessageBoxButton, MessageBoxImage)> Calls { get; } = new List<(string, string, MessageBoxButton, MessageBoxImage)>();

        public void ShowMessageBox(string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            Calls.Add((message, caption, button, image));
        }
    }
}
