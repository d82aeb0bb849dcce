/*
 * Shows the program's message boxes through the toolkit MessageBox, whose button captions the
 * application styles. The onUiThread flag runs the box on the application's dispatcher, for calls
 * that come from a worker thread.
 */
using System;
using System.Windows;
using lanleLor.Base.Interfaces;
using MessageBox = Microsoft.Windows.Controls.MessageBox;

namespace lanleLor.GUI
{
    /// <summary>
    /// The four Show overloads go straight to the toolkit MessageBox on the calling thread and
    /// return its result; only ShowInformation and ShowError pass through Run and can be moved to
    /// the UI thread.
    /// </summary>
    public class MessageBoxService : IMessageBoxService
    {
        public MessageBoxResult Show(string message)
        {
            return MessageBox.Show(message);
        }

        public MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            return MessageBox.Show(message, caption, button, image);
        }

        public MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            return MessageBox.Show(message, caption, button, image, defaultResult);
        }

        public MessageBoxResult Show(Window owner, string message, string caption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            return MessageBox.Show(owner, message, caption, button, image, defaultResult);
        }

        public void ShowInformation(string message, string caption = "", bool onUiThread = false)
        {
            // The caption defaults to an empty string, and neither this method nor ShowError
            // returns the box's result.
            Run(() => MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information), onUiThread);
        }

        public void ShowError(string message, string caption, bool onUiThread = false)
        {
            Run(() => MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error), onUiThread);
        }

        private static void Run(Action show, bool onUiThread)
        {
            // Application.Current is null when no WPF application is running, and then the box is
            // shown on the calling thread.
            var dispatcher = System.Windows.Application.Current?.Dispatcher;
            // CheckAccess is true on the dispatcher's own thread, so Invoke is used only when a
            // worker thread asks for the UI thread; Invoke is synchronous, so the worker waits
            // until the user closes the box.
            if (onUiThread && dispatcher != null && !dispatcher.CheckAccess())
            {
                dispatcher.Invoke(show);
                return;
            }

            show();
        }
    }
}
