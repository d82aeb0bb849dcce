/*
 * The two buttons of an output in the overview: off/on for a switching output, up/down for a
 * shutter. They can be pressed only while the tool is in read-write mode.
 */
using System;
using System.Windows;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace Extension.Elvotix.ViewModels.Overview
{
    public class Buttons : ViewModelBase
    {
        private readonly DelegateBasedCommand _firstCommand;
        private readonly DelegateBasedCommand _secondCommand;

        public Buttons(Action firstAction, Action secondAction, Visibility visibility, bool isSwitching, IEventAggregator eventAggregator)
        {
            _firstCommand = new DelegateBasedCommand(() => firstAction?.Invoke());
            _secondCommand = new DelegateBasedCommand(() => secondAction?.Invoke());
            Visibility = visibility;
            IsSwitching = isSwitching;
            eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(OnSwitchToReadWriteEvent);
        }

        public ICommand FirstCommand => _firstCommand;

        public ICommand SecondCommand => _secondCommand;

        /// <summary>
        /// Off/on buttons when true, up/down buttons otherwise.
        /// </summary>
        public bool IsSwitching { get; }

        private void OnSwitchToReadWriteEvent(bool readOnly)
        {
            IsEnabled = !readOnly;
            _firstCommand.CanExecuteFlag = IsEnabled;
            _secondCommand.CanExecuteFlag = IsEnabled;
        }
    }
}
