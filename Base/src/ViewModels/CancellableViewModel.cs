/*
 * Hosts a cancel bar that wraps whichever ICancellableViewModel is currently assigned. It
 * registers itself as that view model's cancel controller and takes the caption, the extra buttons
 * and the enabled state from it. The bar is visible only while a cancellable is set.
 * UpdateCancelButtonState lets background code re-query CanCancel by raising the notification on
 * the application dispatcher.
 */
using System.Windows;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using Application = System.Windows.Application;

namespace lanleLor.Base.ViewModels
{
  public class CancellableViewModel : ViewModelBase, ICanCancelController
  {
    private ICancellableViewModel _cancellable;
    private bool _isVisible;
    private Visibility _cancelButtonVisibility;
    public bool IsVisible
    {
      get { return _isVisible; }
      set
      {
        if (_isVisible == value)
          return;
        _isVisible = value;
        OnPropertyChanged();
      }
    }

    public ICancellableViewModel Cancellable
    {
      get { return _cancellable; }
      set
      {
        // Assigning null hides the bar but keeps the last CancelButtonVisibility, because
        // visibility is copied only from a non-null cancellable. The notifications that follow
        // make bindings re-read the properties derived from the new cancellable.
        _cancellable = value;
        if (_cancellable != null)
        {
          _cancellable.CanCancelController = this;
          CancelButtonVisibility = _cancellable.CancelButtonVisibility;
        }
        IsVisible = value != null;
        OnPropertyChanged();
        OnPropertyChanged("CanCancel");
        OnPropertyChanged("AdditionalButtons");
        OnPropertyChanged("CancelButtonCaption");
      }
    }

    public CancellableViewModel()
    {
      IsVisible = false;
    }

    public void Cancel()
    {
      Cancellable?.Cancel();
    }
    public bool CanCancel
    {
      get
      {
        return Cancellable != null && Cancellable.CanCancel();
      }
    }
    
    public string CancelButtonCaption
    {
      get
      {
        // A null or whitespace caption from the cancellable falls back to the localized
        // "MessageBoxCancel" text.
        if (!string.IsNullOrWhiteSpace(_cancellable?.CancelButtonCaption))
        {
          return _cancellable.CancelButtonCaption;
        }

        return LocalizableStrings.Instance["MessageBoxCancel"];
      }
    }

    public Visibility CancelButtonVisibility
    {
      get
      {
        return _cancelButtonVisibility;
      }
      set
      {
        _cancelButtonVisibility = value;
        OnPropertyChanged();
      }
    }
    public ViewModelBase AdditionalButtons
    {
      get
      {
        return _cancellable?.AdditionalButtons;
      }
    }

    /// <summary>
    /// If the caller is not on the dispatcher thread, Invoke blocks until the notification has been
    /// raised there.
    /// </summary>
    public void UpdateCancelButtonState()
    {
      var currentDispatcher = Application.Current.Dispatcher;
      if(currentDispatcher.CheckAccess())
        OnPropertyChanged("CanCancel");
      else
      {
        currentDispatcher.Invoke(() => OnPropertyChanged("CanCancel"));
      }
    }
  }
}
