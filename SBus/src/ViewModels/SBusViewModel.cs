using System;
using System.IO;
using System.Text;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.SBus.Localization;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.SBus.ViewModels
{
    /// <summary>
    /// The planning of one bus type: its strands editor and its overview. Components are added
    /// through the new-component dialog; the strands and the overview are exported to and imported
    /// from a CSV file, and an imported component this bus does not have is reported. The standard
    /// location (one file per bus) is where the export dialog starts and what the tab loads when the
    /// program starts.
    /// </summary>
    public class SBusViewModel : ViewModelBase
    {
        private const string CsvFilter = "CSV (*.csv)|*.csv";

        private readonly IMessageBoxService _messageBoxService;
        private readonly IEventAggregator _eventAggregator;
        private readonly ISBusManager _manager;
        private readonly ISaveFileDialogService _saveFileDialogService;
        private readonly ILoadFileDialogService _loadFileDialogService;

        public SBusViewModel(IMessageBoxService messageBoxService,
            IEventAggregator eventAggregator,
            ISBusManager manager,
            SBusType type,
            ISaveFileDialogService saveFileDialogService,
            ILoadFileDialogService loadFileDialogService)
        {
            _messageBoxService = messageBoxService;
            _eventAggregator = eventAggregator;
            _manager = manager;
            _saveFileDialogService = saveFileDialogService;
            _loadFileDialogService = loadFileDialogService;
            Type = type;

            StrandsViewModel = new SBusStrandsViewModel(messageBoxService, manager, eventAggregator, type);
            OverviewViewModel = new SBusOverviewViewModel(type, manager, eventAggregator);

            AddComponentCommand = new DelegateBasedCommand(AddComponent);
            ExportCommand = new DelegateBasedCommand(Export);
            ImportCommand = new DelegateBasedCommand(Import);
        }

        public SBusType Type { get; }

        public SBusStrandsViewModel StrandsViewModel { get; }

        public SBusOverviewViewModel OverviewViewModel { get; }

        public ICommand AddComponentCommand { get; }

        public ICommand ExportCommand { get; }

        public ICommand ImportCommand { get; }

        public static string GetStandardLocation(int busNumber)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "lanleLor", "SBus", $"SBus{busNumber}.csv");
        }

        private int BusNumber => Type == SBusType.SBus3 ? 3 : 1;

        private void AddComponent()
        {
            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(new SBusNewComponentViewModel(_eventAggregator, _manager, null));
        }

        private void Export()
        {
            var standardLocation = GetStandardLocation(BusNumber);
            Directory.CreateDirectory(Path.GetDirectoryName(standardLocation));
            if (_saveFileDialogService.ShowDialog(standardLocation, ".csv", CsvFilter) == true)
            {
                ExportToCsv(_saveFileDialogService.FileName);
            }
        }

        private void Import()
        {
            if (_loadFileDialogService.ShowDialog(GetStandardLocation(BusNumber), ".csv", CsvFilter) == true)
            {
                ImportFromCsv(_loadFileDialogService.FileName);
                if (!StrandsViewModel.Validate())
                {
                    _messageBoxService.ShowError("UnknownComponentsImported".Localized(), "SBusLabel".Localized());
                }
            }
        }

        /// <summary>
        /// The strands, then the overview.
        /// </summary>
        public void ExportToCsv(string fileName)
        {
            using (var streamWriter = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                StrandsViewModel.ExportToCsv(streamWriter);
                OverviewViewModel.ExportToCsv(streamWriter);
            }
        }

        /// <summary>
        /// Replaces the strands with those of the file; the overview is calculated from them anew.
        /// </summary>
        public void ImportFromCsv(string fileName)
        {
            using (var streamReader = new StreamReader(fileName, Encoding.UTF8))
            {
                StrandsViewModel.Clear();
                StrandsViewModel.ImportFromCsv(streamReader);
                OverviewViewModel.ImportFromCsv(streamReader);
            }

            OverviewViewModel.OnCalculationRefresh(null);
        }

        /// <summary>
        /// Loads the planning last exported to the standard location, if there is one.
        /// </summary>
        public void ImportCsVFromStandardLocation(int busNumber)
        {
            var fileName = GetStandardLocation(busNumber);
            if (File.Exists(fileName))
            {
                ImportFromCsv(fileName);
            }
        }

        public override void Unload()
        {
            StrandsViewModel.Unload();
            OverviewViewModel.Unload();
            base.Unload();
        }
    }
}
