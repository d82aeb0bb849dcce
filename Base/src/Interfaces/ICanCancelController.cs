/*
 * The cancel bar as its cancellable view model sees it: the cancel button's visibility and a request to re-query CanCancel.
 */
using System.Windows;

namespace lanleLor.Base.Interfaces
{
    public interface ICanCancelController
    {
        Visibility CancelButtonVisibility { get; set; }

        void UpdateCancelButtonState();
    }
}
