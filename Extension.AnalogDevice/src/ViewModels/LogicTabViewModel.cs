/*
 * Builds one LogicDetailedViewModel per device logic configuration, in the model's order, and
 * routes each LogicDataEvent to the entry at its LogicInstance. Entering the tab clears
 * communication, schedules a logic refresh and shows help.
 */
using lanleLor.AnalogDevice.EventArgs;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Localization;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.AnalogDevice.ViewModels
{
    public class LogicTabViewModel : TabItemViewModelBase
    {
        private readonly IHelpDisplayer _helpDisplayer;
        private readonly IAnalogDevice _model;
        public List<LogicDetailedViewModel> LogicDetailedViewModels { get; }

        public LogicTabViewModel(IAnalogDevice model, ILogicInputRenderer logicInputRenderer, IHelpDisplayer helpDisplayer)
        {
            _model = model;
            Caption = LocalizableStrings.Messages["Logic"].ToString();

            LogicDetailedViewModels = _model.LogicConfigurations.Select(lc => new LogicDetailedViewModel(lc, logicInputRenderer)).ToList();
            _model.LogicDataEvent += ModelLogicDataEvent;
            _helpDisplayer = helpDisplayer;
        }

        private void ModelLogicDataEvent(object sender, EventArgs<Communication.Parsers.LogicData> e)
        {
            // The instance number is used directly as the list index, so LogicConfigurations must
            // be ordered by instance from 0; a number at or beyond the count throws
            // ArgumentOutOfRangeException.
            LogicDetailedViewModels[e.Data.LogicInstance].ApplyLogicData(e.Data);
        }

        public override void OnEnter()
        {
            _model.ClearCommunication();
            _model.ScheduleLogicCalculatorsRefresh();

            // The resource name keeps its {0} placeholder and is passed to GetHelpSource as
            // written.
            _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("lanleLor.AnalogDevice.Help.HelpLogic_{0}.html"));
        }
    }
}
