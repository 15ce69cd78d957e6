/*
 * Implements the dialog service for console programs by printing each message as "caption:
 * message" on one line, ignoring the button and image arguments.
 */
using System;
using System.Windows;

using GalviNor.Common.Presentation;

namespace Example
{
    public class ConsoleDialogService : IDialogService
    {
        public void ShowMessageBox(string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            Console.WriteLine(caption + ": " + message);
        }
    }
}
