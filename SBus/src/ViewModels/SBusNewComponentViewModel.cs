/*
 * Dialog view model for adding a new bus component or editing an existing one. The constructor
 * chooses the mode by whether a component was passed in. It either uses the edited component or
 * builds a fresh one on the selected strand, then attaches a button view model wired to
 * ActionOnAdd or ActionOnEdit and preselects a system component of the current bus type. When an
 * action runs, the chosen system component's caption and summed group consumption are copied onto
 * the component, which is handed to the manager. Add, edit and cancel each publish
 * BusyIndicatorViewModelEvent with null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.SBus.Event;
using lanleLor.SBus.Localization;
using lanleLor.SBus.Model;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.SBus.ViewModels
{
    public class SBusNewComponentViewModel : ViewModelBase, ICancellableViewModel, INotifyPropertyChanged
    {
        #region Fields

        private readonly IEventAggregator _eventAggregator;
        private readonly ISBusManager _manager;
        private readonly SBusType _type;

        #endregion Fields

        #region Properties

        #region Public

        private SBusSystemComponentViewModel _selectedSystemComponent;
        public SBusSystemComponentViewModel SelectedSystemComponent
        {
            get => _selectedSystemComponent;
            set
            {
                if (_selectedSystemComponent == value)
                {
                    return;
                }

                _selectedSystemComponent = value;
                OnPropertyChanged("SelectedSystemComponentGroup");
                OnPropertyChanged("SelectedSystemComponent");
                // Each group of the newly chosen system component is reset to its initial
                // selection, so picks made under an earlier choice are not kept; the value must
                // not be null because its Groups are read here.
                foreach (var g in _selectedSystemComponent.Groups)
                {
                    g.InitSelection();
                }
                OnPropertyChanged(() => SelectedSystemComponent);
                OnPropertyChanged(() => SelectedSystemComponentGroup);
            }
        }

        private bool _editMode = false;

        private SBusComponent _component;
        public SBusComponent Component
        {
            get => _component;
            private set
            {
                if (_component == value)
                {
                    return;
                }

                _component = value;
                OnPropertyChanged("Component");
            }
        }

        /// <summary>
        /// Reads through SelectedSystemComponent, so it needs a selection; the constructor always
        /// sets one, or throws in First() when no system component has this bus type.
        /// </summary>
        public SBusSystemComponentGroupViewModel SelectedSystemComponentGroup => SelectedSystemComponent.GroupsViewModel;

        /// <summary>
        /// Builds a new filtered list on every read, limited to the bus type captured in the
        /// constructor.
        /// </summary>
        public ICollection<SBusSystemComponentViewModel> SystemComponents =>
            _manager.SystemComponents.Where(c => c.Type == _type).ToList();

        #endregion Public

        #endregion Properties

        public SBusNewComponentViewModel(IEventAggregator eventAggregator, ISBusManager manager, SBusComponent editedComponent, SBusComponent parent = null)
        {
            _manager = manager;
            _eventAggregator = eventAggregator;
            // The bus type is read once here, so a later type switch in the manager does not
            // change which system components this dialog offers.
            _type = manager.StrandsViewModel.Type;
            _editMode = editedComponent != null;
            // A new component gets the currently selected strand and the given parent; ActionOnAdd
            // uses that parent to choose the insert position.
            Component = editedComponent ?? new SBusComponent { StrandNumber = manager.StrandsViewModel.SelectedStrand.Number, Parent = parent };
            ViewModelBase vm = new SBusNewAdditionalButtonsViewModel(this.ActionOnAdd);
            if (this._editMode)
            {
                vm = new SBusEditAdditionalButtonsViewModel(this.ActionOnEdit);
            }

            AdditionalButtons = vm;
            // In edit mode the system component whose Caption equals the stored component Name is
            // preselected; if none matches, or when adding, the first one is used.
            SelectedSystemComponent = (_editMode ? SystemComponents.FirstOrDefault(c => c.Caption == Component.Name) : null) ?? SystemComponents.First();
        }

        public void ActionOnAdd()
        {
            // Consumption is the sum over the selected system component's power groups, e.g.
            // groups at 10 and 2.5 give 12.5.
            Component.PowerConsumption = SelectedSystemComponentGroup.PowerConsumption;
            Component.Name = SelectedSystemComponent.Caption;
            if (Component.Parent == null)
            {
                _manager.AddComponent(Component, -1);
            }
            else
            {
                // The new component goes right after its parent: a parent at index 3 gives index
                // 4; a parent not found in Components gives -1 and so index 0.
                var i = _manager.Components.IndexOf(Component.Parent);
                _manager.AddComponent(Component, i + 1);
            }
            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
        }

        public void ActionOnEdit()
        {
            // Same copying as in ActionOnAdd, but the existing component is passed to
            // UpdateComponent instead of being inserted.
            Component.PowerConsumption = SelectedSystemComponentGroup.PowerConsumption;
            Component.Name = SelectedSystemComponent.Caption;
            _manager.UpdateComponent(Component);
            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
        }

        private ICanCancelController _canCancelController;
        public ICanCancelController CanCancelController
        {
            get => _canCancelController;
            set
            {
                if (_canCancelController == value)
                {
                    return;
                }

                _canCancelController = value;
                OnPropertyChanged("CanCancelController");
            }
        }

        public void Cancel()
        {
            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
        }

        public bool CanCancel()
        {
            return true;
        }

        public void EnableCancelButton()
        {
        }

        private ViewModelBase _additionalButtons;
        public ViewModelBase AdditionalButtons
        {
            get => _additionalButtons;
            private set
            {
                if (_additionalButtons == value)
                {
                    return;
                }

                _additionalButtons = value;
                OnPropertyChanged("AdditionalButtons");
            }
        }

        public string CancelButtonCaption => LocalizableStrings.Localized("CancelCaption");

        public Visibility CancelButtonVisibility => Visibility.Visible;
    }
}
