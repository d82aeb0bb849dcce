/*
 * Gives the Dali ribbon group its display strings for output, ballast and group counts, taken from
 * the device description, and starts an export on request. Instances come from the Factory
 * delegate, which takes the description and the list of address-and-group models; the other
 * constructor arguments are services.
 */
using System.Collections.Generic;
using System.Globalization;
using Extension.DALI.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;
using lanleLor.Talmevio.ViewModels.Dali.Export;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.ViewModels.Dali
{
    public class DaliRibbonGroupViewModel : ViewModelBase
    {
        /// <summary>
        /// Autofac delegate factory: the caller passes the description and the list, and the
        /// container supplies the remaining constructor services.
        /// </summary>
        public delegate DaliRibbonGroupViewModel Factory(LightDeviceDescription description, IList<DaliAddressesAndGroupsViewModel> addressesAndGroups);

        private readonly LightDeviceDescription _description;
        private readonly IMessageBoxService _messageBox;
        private readonly ISaveFileDialogService _saveFileDialog;
        private readonly IEventAggregator _eventAggregator;
        private readonly IList<DaliAddressesAndGroupsViewModel> _addressesAndGroups;

        public DaliRibbonGroupViewModel(IMessageBoxService messageBox, ISaveFileDialogService saveFileDialog, IEventAggregator eventAggregator, LightDeviceDescription description, IList<DaliAddressesAndGroupsViewModel> addressesAndGroups)
        {
            _messageBox = messageBox;
            _saveFileDialog = saveFileDialog;
            _eventAggregator = eventAggregator;
            _description = description;
            _addressesAndGroups = addressesAndGroups;

            Caption = "Dali";
            NumberOfOutputs = _description.DaliParams.NumberOfOutputs.ToString(CultureInfo.InvariantCulture);          
            NumberOfBallasts = _description.DaliParams.BallastsPerOutput.ToString(CultureInfo.InvariantCulture);
            NumberOfGroups = _description.NumberOfGroups.ToString(CultureInfo.InvariantCulture);
            // Two-output devices show fixed strings instead of the counts computed above, such as
            // "64 / 64" for ballasts, whatever values the description holds.
            if (_description.DaliParams.NumberOfOutputs == 2)
            {
                NumberOfOutputs = "2 (A/B)";
                NumberOfBallasts = "64 / 64";
                NumberOfGroups = "0 / 0";
            }
        }

        public string NumberOfOutputs { get; private set; }

        public string NumberOfBallasts { get; private set; }

        public string NumberOfGroups { get; private set; }

        /// <summary>
        /// Each call builds a new export model over the same address-and-group list and loads it.
        /// </summary>
        public void Export()
        {
            var export = new DaliExportViewModel(_eventAggregator, _saveFileDialog, _messageBox, _addressesAndGroups, _description.DaliParams);
            export.Load();
        }
    }
}
