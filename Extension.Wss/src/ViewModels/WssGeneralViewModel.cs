/*
 * Backs the general page of the device view. At construction it copies calculator and logic in-use
 * status from the model's config overview, then builds one detailed view model per calculation and
 * logic configuration. Live data events from the model are routed to those view models by instance
 * number. On entering the page it limits refreshed device data to the general set through the
 * properties filter.
 */
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Wss.Model;
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.Wss.ViewModels
{
    public class WssGeneralViewModel : WssViewModelBase
    {
        private readonly IAnalogDevicePropertiesFilter _propertiesFilter;

        public WssGeneralViewModel(IWssModel model, IAnalogDevicePropertiesFilter propertiesFilter, IConversionService conversionService, ILogicInputRenderer logicInputRenderer) : base(model)
        {
            _propertiesFilter = propertiesFilter;
            System = new WssGeneralSystemViewModel(model);
            Calculator = new CalculatorViewModel();
            Logic = new WssGeneralLogicViewModel(model);
            // This must run after Logic and Calculator are created, since it writes into them.
            // Status is read only here, so later overview changes don't reach these two view
            // models.
            RefreshGeneralData();

            // List order follows the model's configurations, so position n must belong to the
            // instance that events report as n.
            CalculatorDetailedViewModels = Model.CalculationConfigurations.Select(cc => new CalculatorDetailedViewModel(cc, conversionService)).ToList();
            LogicDetailedViewModels = Model.LogicConfigurations.Select(lc => new LogicDetailedViewModel(lc, logicInputRenderer)).ToList();

            // Subscribing only after both lists are built means the handlers never index a null
            // list.
            Model.CalculationDataEvent += ModelCalculationDataEvent;
            Model.LogicDataEvent += ModelLogicDataEvent;
        }

        public WssGeneralSystemViewModel System { get; private set; }

        public CalculatorViewModel Calculator { get; private set; }

        public WssGeneralLogicViewModel Logic { get; private set; }

        public List<CalculatorDetailedViewModel> CalculatorDetailedViewModels { get; private set; }

        public List<LogicDetailedViewModel> LogicDetailedViewModels { get; private set; }

        private void RefreshGeneralData()
        {
            Logic.Logic1 = Model.ReadConfigOverview.LogicInstance1InUse.ToStatus();
            Logic.Logic2 = Model.ReadConfigOverview.LogicInstance2InUse.ToStatus();
            Logic.Logic3 = Model.ReadConfigOverview.LogicInstance3InUse.ToStatus();
            Logic.Logic4 = Model.ReadConfigOverview.LogicInstance4InUse.ToStatus();

            Calculator.Calculator1 = Model.ReadConfigOverview.CalculationInstance1InUse.ToStatus();
            Calculator.Calculator2 = Model.ReadConfigOverview.CalculationInstance2InUse.ToStatus();
            Calculator.Calculator3 = Model.ReadConfigOverview.CalculationInstance3InUse.ToStatus();
            Calculator.Calculator4 = Model.ReadConfigOverview.CalculationInstance4InUse.ToStatus();
        }

        private void ModelLogicDataEvent(object sender, EventArgs<LogicData> e)
        {
            // The instance number is used directly as a zero-based list index, e.g. instance 0
            // updates the first logic view model; a number past the list's end throws
            // ArgumentOutOfRangeException.
            LogicDetailedViewModels[e.Data.LogicInstance].ApplyLogicData(e.Data);
        }

        private void ModelCalculationDataEvent(object sender, EventArgs<CalculationData> e)
        {
            CalculatorDetailedViewModels[e.Data.CalculationInstance].ApplyCalculationData(e.Data);
        }

        public override void OnEnter()
        {
            _propertiesFilter.ActivateGeneralProperties();
        }
    }
}
