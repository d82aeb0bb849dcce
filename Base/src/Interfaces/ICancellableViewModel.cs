/*
 * A view model shown in the cancel bar: whether and how it can be cancelled, and the extra buttons beside the cancel button.
 */
using System.Windows;
using lanleLor.Base.ViewModels;

namespace lanleLor.Base.Interfaces
{
    public interface ICancellableViewModel
    {
        void Cancel();

        bool CanCancel();

        ICanCancelController CanCancelController { get; set; }

        ViewModelBase AdditionalButtons { get; }

        string CancelButtonCaption { get; }

        Visibility CancelButtonVisibility { get; }
    }
}
