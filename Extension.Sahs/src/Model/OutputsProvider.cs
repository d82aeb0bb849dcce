/*
 * Builds one Output per energy measurement parameter set that the energy measurement service
 * reports, once at construction. It hands the same list back on every GetItems call.
 */
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Localization;
using lanleLor.Utils;
using System.Collections.Generic;

namespace Extension.Elvotix.Model
{
    internal class OutputsProvider : IOutputsProvider, IEnergyItemProvider<Output>
    {
        private readonly List<Output> _outputs;
        private readonly IEnergyMeasurementService _energyMeasurementService;

        public OutputsProvider(ISahParameterServices parameterServices)
        {
            _outputs = new List<Output>();
            _energyMeasurementService = parameterServices.GetService<IEnergyMeasurementService>();
            var params_ = _energyMeasurementService.GetAllEnergyMeasurementParameters();
            foreach (var energyMeasurementParameters in params_)
            {
                // The label's letter comes from 'A'.Offset with (ChannelIndex - 34) / 2; integer
                // division makes channel indexes 36 and 37 both pass 1, and 34 passes 0.
                _outputs.Add(new Output(_energyMeasurementService, energyMeasurementParameters, $"{LocalizableStrings.Messages["Output"]}: {'A'.Offset((energyMeasurementParameters.ChannelIndex - 34) / 2)}"));
            }
        }
        public IEnumerable<Output> GetItems()
        {
            // The internal list itself is returned, not a copy.
            return _outputs;
        }
    }
}
