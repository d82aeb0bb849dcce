/*
 * Shows message boxes to the user: questions with a result, information and errors.
 */
using System.Windows;

namespace lanleLor.Base.Interfaces
{
    public interface IMessageBoxService
    {
        MessageBoxResult Show(string message);

        MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage image);

        MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult);

        MessageBoxResult Show(Window owner, string message, string caption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult);

        /// <summary>
        /// With onUiThread set, the box is shown through the UI thread's dispatcher.
        /// </summary>
        void ShowInformation(string message, string caption = "", bool onUiThread = false);

        void ShowError(string message, string caption, bool onUiThread = false);
    }
}
