/*
 * Decides which view model is shown as the main panel or as a dialog, using the State and Options
 * metadata attached to each registered panel, and hands every move to a ViewModelContext history.
 * Initialize shows the registration flagged IsStartView, and Show finds a registration by state
 * and displays it. Back and Home consult the context first and then show its result without
 * recording another transition.
 */
using Autofac.Features.Metadata;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace lanleLor.Application.Presenter
{
    public class ViewModelPresenter : NotifyPropertyChanged, IUIPresenter
    {
        public const string StateMeta = "State";

        public const string OptionsMeta = "Options";

        private readonly ViewModelContext _context;

        /// <summary>
        /// Lazy, so the panel registrations are resolved only when Value is first read by
        /// Initialize or Show.
        /// </summary>
        private readonly Lazy<IEnumerable<Meta<IViewModelState>>> _states;

        private ViewModelBase _activePanelViewModel;

        private ViewModelBase _activeDialogViewModel;

        private bool _isDialogVisible;

        public ViewModelPresenter(Lazy<IEnumerable<Meta<IViewModelState>>> states)
        {
            _context = new ViewModelContext();

            _states = states;
        }

        public ViewModelBase ActivePanelViewModel
        {
            get
            {
                return _activePanelViewModel;
            }
            set
            {
                DispatcherUtil.Invoke(() => _activePanelViewModel = value, DispatcherPriority.Normal);
                OnPropertyChanged(nameof(ActivePanelViewModel));
            }
        }

        public ViewModelBase ActiveDialogViewModel
        {
            get
            {
                return _activeDialogViewModel;
            }
            set
            {
                DispatcherUtil.Invoke(() => _activeDialogViewModel = value, DispatcherPriority.Normal);
                OnPropertyChanged(nameof(ActiveDialogViewModel));
            }
        }

        public void Initialize()
        {
            var startView = _states.Value.FirstOrDefault(registration => ((PanelsOptions)registration.Metadata[OptionsMeta]).HasFlag(PanelsOptions.IsStartView));

            if (startView == null)
            {
                throw new Exception($"At least one view model must have {PanelsOptions.IsStartView} flag set");
            }

            var state = (PanelStates)startView.Metadata[StateMeta];
            Show(state);
        }

        public void Show(PanelStates newState)
        {
            Show(newState, true);
        }

        public void Show(PanelStates newState, bool withTransition)
        {
            // A registration matches when its State flags contain every bit of newState.
            // UpdatesViewModel, registered as UpdateView | UpdateAvailableView, therefore serves
            // either state. First throws when nothing matches.
            var metaInfo = _states.Value.First(registration => ((PanelStates)registration.Metadata[StateMeta] & newState) == newState);
            var options = GetOptions(metaInfo);
            var viewModel = (ViewModelBase)metaInfo.Value;
            
            // A plain panel replaces the active panel. DoesntReplaceTheActivePanel leaves the
            // visible panel in place but is still recorded in history. A dialog sets the dialog
            // view model instead, and Back hides it again.
            if (!options.HasFlag(PanelsOptions.DoesntReplaceTheActivePanel) && !options.HasFlag(PanelsOptions.Dialog))
            {
                ActivePanelViewModel = viewModel;
            }

            if (options.HasFlag(PanelsOptions.Dialog))
            {
                ActiveDialogViewModel = viewModel;
                IsDialogVisible = true;
            }

            // Back and Home pass false because they move the context themselves.
            if (withTransition)
            {
                _context.Transition(newState, metaInfo.Value, options);
            }
        }

        public bool IsDialogVisible
        {
            get { return _isDialogVisible; }
            set
            {
                _isDialogVisible = value;
                OnPropertyChanged(nameof(IsDialogVisible));
            }
        }

        private static PanelsOptions GetOptions(Meta<IViewModelState> metaInfo)
        {
            var isSuccess = metaInfo.Metadata.TryGetValue(OptionsMeta, out var value);

            if (!isSuccess)
            {
                return PanelsOptions.None;
            }

            return (PanelsOptions)value;
        }

        public PanelStates CurrentState => _context.CurrentState;


        public PanelStates PreviousState => _context.PreviousState;

        public void ClearHistory()
        {
            _context.ClearHistory();
        }

        public void Home()
        {
            Show(_context.Home(), false);
        }

        public void Back(object args)
        {
            if (_context.PreviousState == PanelStates.None)
            {
                return;
            }

            // The current view model's BackAction can veto leaving; when it does, nothing changes.
            if (!_context.CanGoBack(args))
            {
                return;
            }

            ActiveDialogViewModel = null;
            IsDialogVisible = false;

            // The previous panel is shown before BackTransition runs, so the panel switch happens
            // before OutputAction of the view model being left.
            Show(_context.PreviousState, false);
            _context.BackTransition();
        }
    }
}
