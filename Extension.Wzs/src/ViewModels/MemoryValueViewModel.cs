/*
 * Shows one device value memory: its on/off status, stored value type, store cycle, sample source
 * and the logged items it has reported. ApplyLoggerConfiguration fills the header fields and
 * remembers the source channel. ApplyLoggerData then scales each valid item with that channel and
 * adds or updates its row. The row list starts empty and hidden and becomes visible only once a
 * configuration reports the memory as On, so configuration is expected before data.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.Base.ViewModels;
using lanleLor.Base;
using lanleLor.Wzs.Model;
using lanleLor.Wzs.Localization;
using System.Globalization;

namespace lanleLor.Wzs.ViewModels
{
    public class MemoryValueViewModel : ViewModelBase
    {
        public const int NumberOfMemoryValueItems = 24;

        private Visibility _memoryValuesVisibility;
        private Status _valueMemoryStatus;
        private string _storeValueType;
        private readonly IWzsScallingService _wzsScallingService;
        private string _storeCycle;
        private string _source;
        /// <summary>
        /// Raw sample channel from the last configuration. ApplyLoggerData passes it to the scaling
        /// service, and it stays 0 until a configuration has been applied.
        /// </summary>
        private int _sourceId;
        private int _numberOfValuesInMemory;

        public MemoryValueViewModel(string valueMemoryHeader, IWzsScallingService wzsScallingService)
        {
            Caption = valueMemoryHeader;
            ValueMemoryLabel = valueMemoryHeader;
            MemoryValues = new ObservableCollection<MemoryValueItemViewModel>();
            // The collection is empty here, so the count starts at 0 and is raised only by
            // ApplyLoggerData.
            NumberOfValuesInMemory = MemoryValues.Count();
            MemoryValuesVisibility = Visibility.Collapsed;
            _wzsScallingService = wzsScallingService;
        }

        public string ValueMemoryLabel { get; private set; }

        public Status ValueMemoryStatus
        {
            get { return _valueMemoryStatus; }
            set
            {
                _valueMemoryStatus = value;
                OnPropertyChanged(() => ValueMemoryStatus);
            }
        }

        public string Source
        {
            get { return _source; }
            set {
                _source = value;
                OnPropertyChanged(() => Source);
            }
        }

        public string StoreValueType
        {
            get { return _storeValueType; }
            set
            {
                _storeValueType = value;
                OnPropertyChanged(() => StoreValueType);
            }
        }

        public Visibility MemoryValuesVisibility
        {
            get { return _memoryValuesVisibility; }
            set
            {
                _memoryValuesVisibility = value;
                OnPropertyChanged(() => MemoryValuesVisibility);
            }
        }

        public ObservableCollection<MemoryValueItemViewModel> MemoryValues { get; private set; }

        public string StoreCycle
        {
            get { return _storeCycle; }
            set
            {
                _storeCycle = value;
                OnPropertyChanged(() => StoreCycle);
            }
        }
        public int NumberOfValuesInMemory
        {
            get { return _numberOfValuesInMemory; }
            set
            {
                _numberOfValuesInMemory = value;
                OnPropertyChanged(() => NumberOfValuesInMemory);
            }
        }

        public void ApplyLoggerConfiguration(LoggerConfiguration loggerConfiguration)
        {
            ValueMemoryStatus = AnalogDeviceConverters.ToStatus(loggerConfiguration.InUse);
            StoreValueType = LocalizableStrings.Messages[loggerConfiguration.StoreValueType.ToString()].ToString();
            // Raw codes become display text through the two renderers below. The raw channel is
            // kept separately because scaling needs the number, not the text.
            StoreCycle = RenderStoreCycle(loggerConfiguration.StoreCycle);
            Source = RenderSource(loggerConfiguration.SampleChannel);
            _sourceId = loggerConfiguration.SampleChannel;
            // Any status other than On keeps the rows hidden, though ApplyLoggerData still fills
            // them.
            MemoryValuesVisibility = ValueMemoryStatus == Status.On ? Visibility.Visible : Visibility.Collapsed;
        }

        public void ApplyLoggerData(LoggerData loggerData)
        {
            // Items flagged invalid are ignored entirely, leaving existing rows and the count
            // unchanged.
            if (loggerData.ItemValid)
            {
                // Rows are matched by item index, so a repeated index updates its row in place
                // instead of adding a duplicate. New rows are appended in arrival order, not
                // sorted.
                var memoryValueItem = MemoryValues.FirstOrDefault(m => m.Index == loggerData.ItemIndex);

                if (memoryValueItem == null)
                {
                    System.Action d = () =>
                                          {
                                              memoryValueItem = new MemoryValueItemViewModel(loggerData.ItemIndex) { Label = LocalizableStrings.Messages["Value"].ToString()};
                                              MemoryValues.Add(memoryValueItem);
                                          };

                    // The bound ObservableCollection is changed on the UI dispatcher. Invoke is
                    // synchronous, so memoryValueItem is assigned before the lines below use it.
                    Application.Current.Dispatcher.Invoke(d);
                }


                // The value is scaled by source channel, so data applied before any configuration
                // is scaled as channel 0.
                memoryValueItem.Value = _wzsScallingService.ScaleMemoryValue(_sourceId, loggerData.Value).ToString();
                memoryValueItem.DayOfWeekAndTime = loggerData.ToString();
                NumberOfValuesInMemory = MemoryValues.Count;
            }
        }

        private string RenderStoreCycle(byte storeCycleRaw)
        {
            // Worked cases: 0 gives the external-trigger text, 1 gives "1 Hour", and 10, 30 or 60
            // give, for example, "30 Minutes". Any other byte, such as 15, is shown as the bare
            // number.
            switch (storeCycleRaw)
            {
                case 0:
                    return LocalizableStrings.Messages["ExternalTrigger"].ToString();
                case 1:
                    return storeCycleRaw + " " + lanleLor.AnalogDevice.Localization.LocalizableStrings.Messages["Hour"];
                case 10:
                case 30:
                case 60:
                    return storeCycleRaw + " " + lanleLor.AnalogDevice.Localization.LocalizableStrings.Messages["Minutes"];
                default:
                    return storeCycleRaw.ToString(CultureInfo.InvariantCulture);
            }
        }

        private string RenderSource(byte source)
        {
            // Channel codes 0 to 3, 5, 7 and 8 have localized names. Every other code, including 4
            // and 6, returns the literal "Unknown" without translation.
            switch (source)
            {
                case 0:
                    return LocalizableStrings.Messages["BrightnessRight"].ToString();
                case 1:
                    return LocalizableStrings.Messages["BrightnessCenter"].ToString();
                case 2:
                    return LocalizableStrings.Messages["BrightnessLeft"].ToString();
                case 3:
                    return LocalizableStrings.Messages["TwilightSensor"].ToString();
                case 5:
                    return LocalizableStrings.Messages["Temperature"].ToString();
                case 7:
                    return LocalizableStrings.Messages["WindSpeedSensor"].ToString();
                case 8:
                    return LocalizableStrings.Messages["Pt1000"].ToString();
                default:
                    return "Unknown";
            } 
        }


    }
}
