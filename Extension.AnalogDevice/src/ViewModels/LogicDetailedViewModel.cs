/*
 * Presents one logic block for display. The constructor turns a LogicConfiguration into fixed,
 * localized strings for the function type, in-use status, the four inputs and the output
 * inversion. After construction, only Result changes: ApplyLogicData sets it from fresh LogicData
 * and raises a change notification. Input texts come from the injected ILogicInputRenderer, so
 * their rendering rules are kept outside this class.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Localization;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using System.Windows;

namespace lanleLor.AnalogDevice.ViewModels
{
    public class LogicDetailedViewModel : ViewModelBase
    {
        private readonly ILogicInputRenderer _logicInputRenderer;
        private Visibility _logicDetailsVisibility;
        private bool _result;

        public LogicConfiguration LogicConfiguration { get; }

        public Visibility LogicDetailsVisibility
        {
            get { return _logicDetailsVisibility; }
            set
            {
                _logicDetailsVisibility = value;
                OnPropertyChanged("LogicDetailsVisibility");
            }
        }

        public Status InUse { get; }

        public bool Result
        {
            get { return _result; }
            private set
            {
                _result = value;
                OnPropertyChanged("Result");
            }
        }

        public string OutputInverted { get; }

        public string FunctionType { get; }

        public string Input1 { get; }
        public string Input2 { get; }
        public string Input3 { get; }
        public string Input4 { get; }

        public LogicDetailedViewModel(LogicConfiguration logicConfiguration, ILogicInputRenderer logicInputRenderer)
        {
            LogicConfiguration = logicConfiguration;

            // Only AND and OR are mapped, so for any other function type FunctionType stays null
            // and nothing is shown for it.
            switch (logicConfiguration.FunctionType)
            {
                case LogicFunctionType.AND:
                    FunctionType = LocalizableStrings.Messages["AND"].ToString();
                    break;
                case LogicFunctionType.OR:
                    FunctionType = LocalizableStrings.Messages["OR"].ToString();
                    break;
            }

            InUse = logicConfiguration.LogicInstanceInUse.ToStatus();
            // Details are shown only when the block is InUse, and any other use state collapses
            // them.
            LogicDetailsVisibility = logicConfiguration.LogicInstanceInUse == AnalogInstanceUse.InUse ? Visibility.Visible : Visibility.Collapsed;

            // Must be assigned before the RenderInput calls below, because RenderInput reads this
            // field; moving it after them would throw NullReferenceException.
            _logicInputRenderer = logicInputRenderer;

            Input1 = RenderInput(logicConfiguration.Input1);
            Input2 = RenderInput(logicConfiguration.Input2);
            Input3 = RenderInput(logicConfiguration.Input3);
            Input4 = RenderInput(logicConfiguration.Input4);
            OutputInverted = logicConfiguration.InvertedOutput ? LocalizableStrings.Messages["Yes"].ToString() : LocalizableStrings.Messages["No"].ToString();
        }

        public void ApplyLogicData(LogicData logicData)
        {
            // Only a raw LogicResult of exactly 1 counts as true, while 0 and any other value give
            // false.
            Result = logicData.LogicResult == 1;
        }

        private string RenderInput(byte inputConfigurationRaw)
        {
            return _logicInputRenderer.RenderInput(inputConfigurationRaw);
        }

    }
}
