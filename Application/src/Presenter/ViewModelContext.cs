/*
 * Keeps the navigation history for the presenter as the current panel state plus a stack of
 * earlier ones. Transition pushes the current state and enters a new one, BackTransition pops one
 * step, and Home unwinds towards the start. Every move calls OutputAction on the view model being
 * left and InputAction on the one entered. The current view model's BackAction can veto going back
 * or home.
 */
using lanleLor.Base.Interfaces;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace lanleLor.Application.Presenter
{
    public class ViewModelContext
    {
        private readonly Stack<States> _previousStates = new Stack<States>();
        private States _currentState;

        public PanelStates PreviousState => _previousStates.Any()
                                                ? _previousStates.Peek().State
                                                : PanelStates.None;

        public PanelStates CurrentState => _currentState.State;

        public void BackTransition()
        {
            if (_currentState == null)
            {
                return;
            }

            // OutputAction runs even when there is no history to return to.
            _currentState.ViewModel.OutputAction();

            if (!_previousStates.Any())
            {
                return;
            }

            _currentState = _previousStates.Pop();
            _currentState.ViewModel.InputAction(_currentState.State);
        }

        /// <summary>
        /// Drops entries without CantBeSkipped silently and enters each CantBeSkipped entry in
        /// turn, stopping when the history is empty or the current view model refuses. Example:
        /// with License current and a stack of Options over Welcome (CantBeSkipped), Options is
        /// dropped and Welcome is entered. The stack is then empty, so Welcome is returned.
        /// </summary>
        public PanelStates Home()
        {
            while (_previousStates.Any())
            {
                if (!CanGoBack(null))
                {
                    break;
                }

                if (!_previousStates.Peek().Options.HasFlag(PanelsOptions.CantBeSkipped))
                {
                    _previousStates.Pop();
                    continue;
                }

                _currentState.ViewModel.OutputAction();
                _currentState = _previousStates.Pop();
                _currentState.ViewModel.InputAction(_currentState.State);
            }

            return _currentState.State;
        }

        public void Transition(PanelStates state, IViewModelState newViewModelState, PanelsOptions panelsOptions)
        {
            if (_currentState != null)
            {
                // Asking for the state that is already current is ignored: OutputAction and
                // InputAction do not run and nothing is pushed.
                if (state == _currentState.State)
                {
                    return;
                }

                _currentState.ViewModel.OutputAction();
                _previousStates.Push(_currentState);
            }

            _currentState = new States()
                            {
                                State = state,
                                ViewModel = newViewModelState,
                                Options = panelsOptions
                            };

            _currentState.ViewModel.InputAction(state);
        }

        public void ClearHistory()
        {
            _previousStates.Clear();
        }

        public bool CanGoBack(object args)
        {
            if (_currentState == null)
            {
                return false;
            }

            return _currentState.ViewModel.BackAction(args);
        }

        [DebuggerDisplay("State = {State}, {Options}, ViewModel is {ViewModel}")]
        public class States
        {
            public PanelStates State { get; set; }

            public PanelsOptions Options { get; set; }

            public IViewModelState ViewModel { get; set; }
        }
    }
}
