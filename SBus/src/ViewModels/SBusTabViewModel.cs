/*
 * Top-level tab for the bus configuration whose IsEnabled depends on the current branding mode. It
 * owns two SBusViewModel instances, one for SBus1 and one for SBus3, that share one manager.
 * Changing SelectedTypeIndex, from the tab header or from code, points the manager's current view
 * model, strands and overview at the chosen bus and refreshes its calculations. The constructor
 * loads both from CSV at a standard location before settling on index 0.
 */
using System.Windows;
using CsvHelper;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.SBus.Localization;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.SBus.ViewModels
{
    [PriorityOfDisplay(4)]
    public class SBusTabViewModel : TabViewModelBase, IConnectionTypeViewModel
    {
        private readonly SBusViewModel _sBus1ViewModel;
        private readonly SBusViewModel _sBus3ViewModel;
        private readonly ISBusManager _manager;
        private readonly IHelpDisplayer _helpDisplayer;

        public SBusTabViewModel(IMessageBoxService messageBoxService,
            IEventAggregator eventAggregator,
            ISBusManager manager,
            ISaveFileDialogService saveFileDialogService,
            ILoadFileDialogService loadFileDialogService,
            IHelpDisplayer helpDisplayer,
            IBranding branding)
        {
            IsEnabled = (branding.CurrentBranding == BrandingMode.Braveno) || (branding.CurrentBranding == BrandingMode.Axios);
            _manager = manager;
            _helpDisplayer = helpDisplayer;

            TabHeaderInitalize();
            DescriptionViewModel = new ConnectionTypeDescriptionViewModel(LocalizableStrings.Localized("SBusLabel"),
                LocalizableStrings.Localized("SBusDescription"));

            SetupTabActivity(eventAggregator);

            _sBus1ViewModel = new SBusViewModel(messageBoxService,
                eventAggregator,
                manager,
                SBusType.SBus1,
                saveFileDialogService,
                loadFileDialogService);
            _sBus3ViewModel = new SBusViewModel(messageBoxService,
                eventAggregator,
                manager,
                SBusType.SBus3,
                saveFileDialogService,
                loadFileDialogService);

            // Must follow creation of both bus view models, since it switches between them through
            // SelectedTypeIndex.
            InitDataFromCsv();

            // InitDataFromCsv already ends at index 0, so this assignment hits the equality guard
            // and changes nothing.
            SelectedTypeIndex = 0;
        }

        public void Initialize(IExtensionsManager extensionsManager)
        {
        }

        private ViewModelBase _descriptionViewModel;
        public ViewModelBase DescriptionViewModel
        {
            get => _descriptionViewModel;
            set
            {
                if (_descriptionViewModel == value)
                {
                    return;
                }

                _descriptionViewModel = value;
                OnPropertyChanged("DescriptionViewModel");
            }
        }

        private int _selectedTypeIndex;
        public int SelectedTypeIndex
        {
            get => _selectedTypeIndex;
            set
            {
                if (_selectedTypeIndex == value)
                {
                    return;
                }

                _selectedTypeIndex = value;
                SetSelectedTypeIndex(value);
                OnPropertyChanged("SelectedTypeIndex");
            }
        }

        private void SetSelectedTypeIndex(int value)
        {
            // Index 0 selects SBus1; any other value selects SBus3.
            CurrentViewModel = value == 0 ? _sBus1ViewModel : _sBus3ViewModel as ViewModelBase;
            _manager.CurrentSBusViewModel = (SBusViewModel)CurrentViewModel;
            CurrentViewModel.IsEnabled = true;
            this.UpdateHelpDisplayer();
            _manager.StrandsViewModel = ((SBusViewModel)CurrentViewModel).StrandsViewModel;
            // Reassigned because each SBusOverviewViewModel registers itself as the manager's
            // OverviewModel when constructed; the refresh below then fills the chosen bus's
            // overview.
            _manager.OverviewModel = ((SBusViewModel)CurrentViewModel).OverviewViewModel;
            _manager.OverviewModel.OnCalculationRefresh(null);
        }

        private void InitDataFromCsv()
        {
            // ImportCsVFromStandardLocation acts on the manager's current view model, which
            // SelectedTypeIndex sets, so SBus3 is selected and loaded first, then SBus1.
            SelectedTypeIndex = 1;
            _manager.CurrentSBusViewModel.ImportCsVFromStandardLocation(3);
            SelectedTypeIndex = 0;
            _manager.CurrentSBusViewModel.ImportCsVFromStandardLocation(1);
        }

        private void TabHeaderInitalize()
        {
            TabHeader = new SBusTabHeaderViewModel();
            // Mirrors the header's SelectedIndex into SelectedTypeIndex, ignoring -1, which means
            // no header selection.
            TabHeader.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == GetPropertyName(() => TabHeader.SelectedIndex))
                {
                    if (TabHeader.SelectedIndex != -1)
                    {
                        SelectedTypeIndex = TabHeader.SelectedIndex;
                    }
                }
            };
        }

        /// <summary>
        /// Shows help only after the tab has been entered; the resource name chooses SBus1 or SBus3
        /// help by which view model is current.
        /// </summary>
        private void UpdateHelpDisplayer()
        {
            if (IsTabEntered == false)
            {
                return;
            }

            if (CurrentViewModel == _sBus1ViewModel)
            {
                _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("lanleLor.SBus.Help.SBus1Help_{0}.html", GetType().Assembly));
            }
            else
            {
                _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("lanleLor.SBus.Help.SBus3Help_{0}.html", GetType().Assembly));
            }
        }

        /// <summary>
        /// Switches made before entering skipped help, so entering the tab shows help for whichever
        /// bus is current.
        /// </summary>
        public override void OnTabEnter()
        {
            base.OnTabEnter();
            UpdateHelpDisplayer();
        }
    }
}
