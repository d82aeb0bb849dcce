/*
 * Tab for the calculator instances, with one detail view model per calculation configuration. Each
 * detail view model fixes its labels, status and operation text from the configuration when it is
 * created, and later only updates Result. The tab subscribes to the device's calculation data
 * event and sends each payload to the detail view model at the matching index. OnEnter asks the
 * device for fresh calculator data and shows the calculation help page, and Dispose removes the
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Extensibility;
using lanleLor.Utils;
using System.Linq;
using System.Windows;
using lanleLor.AnalogDevice.Localization;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base.Interfaces;

namespace lanleLor.AnalogDevice.ViewModels
{
    public class CalculatorDetailedViewModel : ViewModelBase
    {
        private Visibility _calculatorDetailsVisibility;

        private readonly IConversionService _conversionService;
 
        /// <summary>
        /// Holds a converted value for arithmetic functions and the raw compare result otherwise,
        /// which is why it is typed object.
        /// </summary>
        private object _result;

        public CalculationConfiguration CalculationConfiguration { get; }


        public string FunctionType { get; }


        /// <summary>
        /// Fixed at construction, so a later change in the instance's use is not reflected here.
        /// </summary>
        public Status CalculatorStatus { get; }

        public string OperationType { get; private set; }

        public string FirstInputLabel { get;}
        public string SecondInputLabel { get; }

        public Visibility CalculatorDetailsVisibility
        {
            get { return _calculatorDetailsVisibility; }
            set
            {
                _calculatorDetailsVisibility = value;
                OnPropertyChanged(nameof(CalculatorDetailsVisibility));
            }
        }

        public object Result
        {
            get { return _result; }
            set
            {
                _result = value;
                OnPropertyChanged(nameof(Result));
            }
        }

        public CalculatorDetailedViewModel(CalculationConfiguration calculationConfiguration, IConversionService conversionService)
        {
            // The enum member name serves as the localization key, so each AnalogFunctiontype
            // member needs a matching entry in Messages.
            FunctionType =
                LocalizableStrings.Messages[calculationConfiguration.FunctionType.ToString()].ToString();

            // Must be assigned before the visibility check and RenderOperationType, because both
            // read this property rather than the parameter.
            CalculationConfiguration = calculationConfiguration;

            CalculatorStatus = calculationConfiguration.CalculationInstanceInUse.ToStatus();
            // Details show only for an instance in use; any other value, including an undefined
            // raw one, collapses them.
            CalculatorDetailsVisibility = CalculationConfiguration.CalculationInstanceInUse == AnalogInstanceUse.InUse
                ? Visibility.Visible
                : Visibility.Collapsed;

            _conversionService = conversionService;

            RenderOperationType();

            FirstInputLabel = GetInputLabel(calculationConfiguration, c => c.Input1);
            SecondInputLabel = GetInputLabel(calculationConfiguration, c => c.Input2);
        }

        /// <summary>
        /// Arithmetic functions have their result bytes converted to a value of the configured
        /// ObjectDataType; every other function type shows CompareResult as received.
        /// </summary>
        public void ApplyCalculationData(CalculationData calculationData)
        {
            Result = CalculationConfiguration.FunctionType == AnalogFunctiontype.Arithmetic
                ? _conversionService.ConvertBytesToValue(calculationData.AirthmeticResult,
                    CalculationConfiguration.ObjectDataType)
                : calculationData.CompareResult;
        }

        /// <summary>
        /// The selected input byte is treated as an offset from 'a', so input 0 gives "a" and input
        /// 2 gives "c".
        /// </summary>
        private string GetInputLabel(CalculationConfiguration calculationConfiguration,
            Func<CalculationConfiguration, byte> inputSelector)
        {
            var inputChanelNumber = (char) inputSelector(calculationConfiguration);
            return ((char) ('a' + inputChanelNumber)).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Arithmetic text wins only when the function is arithmetic and an operation is set.
        /// Otherwise a set compare operation is shown even for an arithmetic function, and when
        /// neither applies OperationType stays null.
        /// </summary>
        private void RenderOperationType()
        {
            if (CalculationConfiguration.FunctionType == AnalogFunctiontype.Arithmetic &&
                CalculationConfiguration.ArithmeticOperationType !=
                AnalogArithmeticOperationType.ArithmeticOperationTypeNotUsed)
            {
                OperationType =
                    CalculationConfiguration.ArithmeticOperationType.ExtractAttributeFromEnumValue<DescriptionAttribute>
                        ().Description;
            }
            else if (CalculationConfiguration.CompareOperationType != AnalogCompareOperationType.NotUsed)
            {
                OperationType =
                    CalculationConfiguration.CompareOperationType.ExtractAttributeFromEnumValue<DescriptionAttribute>
                        ().Description;
            }
        }
    }

    public class CalculatorsDetailsViewModel : TabItemViewModelBase
    {
        private readonly IAnalogDevice _device;
        private readonly IHelpDisplayer _helpDisplayer;

        /// <summary>
        /// List order follows device.CalculationConfigurations, and the data handler relies on that
        /// order to index by instance number.
        /// </summary>
        public List<CalculatorDetailedViewModel> CalculatorDetailedViewModels { get; }


        public CalculatorsDetailsViewModel(IAnalogDevice device, IHelpDisplayer helpDisplayer)
        {
            _helpDisplayer = helpDisplayer;

            _device = device;

            Caption = LocalizableStrings.Messages["Calculator1_4"].ToString();

            CalculatorDetailedViewModels = device.CalculationConfigurations
                .Select(cc => new CalculatorDetailedViewModel(cc, device.ConversionService)).ToList();

            // This subscription keeps the view model reachable from the device until Dispose
            // removes it.
            _device.CalculationDataEvent += ModelOnCalculationDataEvent;
        }

        private void ModelOnCalculationDataEvent(object sender,
            lanleLor.AnalogDevice.EventArgs.EventArgs<CalculationData> eventArgs)
        {
            var calculationData = eventArgs.Data;
            // CalculationInstance is used directly as the list index, so instance 0 updates the
            // first detail view model; an instance number at or past the list count throws
            // ArgumentOutOfRangeException.
            CalculatorDetailedViewModels[calculationData.CalculationInstance].ApplyCalculationData(calculationData);
        }

        public override void OnEnter()
        {
            // Requests the refresh before showing help; the results arrive later through
            // CalculationDataEvent.
            _device.ScheduleCalculatorsDataRefresh();
            _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("lanleLor.AnalogDevice.Help.HelpCalculation_{0}.html"));
        }

        public override void Dispose()
        { 
            _device.CalculationDataEvent -= ModelOnCalculationDataEvent;
        }
    }
}
