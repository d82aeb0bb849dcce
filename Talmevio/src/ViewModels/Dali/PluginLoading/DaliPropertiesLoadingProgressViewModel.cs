/*
 * Shows how far the reading of a lighting controller's properties has got, and lets the user
 * cancel until loading ends. Start subscribes to ExecutingPropertyEvent, reads the step count from
 * the helper as Maximum, and runs the helper's Execute on a background task. Each event is
 * marshalled to the UI thread. There the matching step is removed from the helper's shared
 * Operations list, and the caption and Value are updated. When the list is empty, FinishLoading
 * unsubscribes, cancelling is disabled, and the parent loader manager is told that loading
 * succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.Communication;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.ViewModels.Dali.PluginLoading
{
  public class DaliPropertiesLoadingProgressViewModel : ViewModelBase, ICancellableViewModel
  {
    private readonly IEventAggregator _eventAggregator;
    private readonly IUIPresenter _uiPresenter;
    private readonly DaliLoaderManager _parent;
    private int _maximum;
    private int _value;
    private string _currentProperty;
    /// <summary>
    /// Starts true and is set true again by Start; FinishLoading sets it to false, so cancelling
    /// stays offered until every step of the current run has been reported.
    /// </summary>
    private bool _canCancel = true;
    private readonly DaliPropertiesLoaderHelper _propertiesLoaderHelper;

    public int Maximum
    {
      get { return _maximum; }
      set
      {
        if (_maximum == value)
          return;
        _maximum = value;
        OnPropertyChanged(() => Maximum);
      }
    }

    public int Value
    {
      get { return _value; }
      set
      {
        if (_value == value)
          return;
        _value = value;
        OnPropertyChanged(() => Value);
      }
    }

    public string CurrentProperty
    {
      get { return _currentProperty; }
      set
      {
        if (_currentProperty == value)
          return;
        _currentProperty = value;
        OnPropertyChanged(() => CurrentProperty);
      }
    }

    public DaliPropertiesLoadingProgressViewModel(DaliCommandsManager commandsManager, IEventAggregator eventAggregator, IUIPresenter uiPresenter,
      LightDeviceDescription description, DaliLoaderManager parent, ICommunicationController communicationController)
    {
      _eventAggregator = eventAggregator;
      _uiPresenter = uiPresenter;
      _parent = parent;
      _propertiesLoaderHelper = new DaliPropertiesLoaderHelper(commandsManager, description, communicationController);
      _eventAggregator = eventAggregator;
    }

    public ViewModelBase AdditionalButtons
    {
      get { return null; }
    }

    public string CancelButtonCaption
    {
      get { return null; }
    }

    public Visibility CancelButtonVisibility
    {
      get { return Visibility.Visible; }
    }

    public ICanCancelController CanCancelController { get; set; }

    public void Cancel()
    {
      FinishLoading();
      _uiPresenter.Back(null);
    }

    public bool CanCancel()
    {
      return _canCancel;
    }

    public void Start()
    {
      // A start after a cancel or an earlier finish begins a new run, counted from zero.
      _canCancel = true;
      Value = 0;
      _eventAggregator.GetEvent<ExecutingPropertyEvent>().Subscribe(ReadProperty , ThreadOption.UIThread);
      // Maximum is read only once, so the helper's Operations must already be filled by now. For a
      // new-generation device the helper returns a fixed 20 instead of the list size.
      Maximum = _propertiesLoaderHelper.NumberOfOperationsToExecutedOnConnection;
      // Execute runs on a thread-pool task so the UI thread stays free. Progress comes back only
      // through ExecutingPropertyEvent.
      System.Threading.Tasks.Task.Factory.StartNew(() =>
      {
        try
        {
          _propertiesLoaderHelper.Execute();
        }
        catch (Exception)
        {
          Application.Current.Dispatcher.BeginInvoke(new Action(() =>
          {
            if (!_canCancel)
              return;
            FinishLoading();
            _parent.FinishLoading(false);
          }));
        }

      });
    }

    private void ReadProperty(string property)
    {
      // Invoke blocks the publishing thread until the UI thread has handled the step at Send
      // priority. Removals from the list and property updates therefore run one at a time on the
      // UI thread.
      Application.Current.Dispatcher.Invoke(new Action(() => OnPropertyRead(property)), DispatcherPriority.Send);
    }

    private void OnPropertyRead(string property)
    {
      if (!_canCancel)
        return;
      // An event that arrives with nothing left still ends loading, so the parent is told even
      // when the list was empty from the start.
      if (!_propertiesLoaderHelper.Operations.Any())
      {
        FinishLoading();
        _parent.FinishLoading(true);
        return;
      }

      var operation = _propertiesLoaderHelper.Operations.FirstOrDefault(i => i.PropertyName == property);
      // A name that is not in the list, such as a repeat of a step already removed, is ignored and
      // the bar does not move.
      if (operation == null)
        return;

      _propertiesLoaderHelper.Operations.Remove(operation);
      CurrentProperty = operation.Caption;
      // Example: Maximum is 10 and 9 steps remain after the first removal, so Value becomes 1.
      Value = Value + 1;
      if (!_propertiesLoaderHelper.Operations.Any())
      {
        FinishLoading();
        _parent.FinishLoading(true);
      }
    }

    /// <summary>
    /// Called before the parent's FinishLoading, so cancelling is already disabled and no further
    /// events reach this model.
    /// </summary>
    public void FinishLoading()
    {
      _canCancel = false;
      _eventAggregator.GetEvent<ExecutingPropertyEvent>().Unsubscribe(ReadProperty);
    }
  }
}
