/*
 * Backs the view of one threshold logic item on a device channel. It turns the configuration held
 * in a SahLogic object into display strings, reads the live status and threshold values through
 * the logic service, and writes new input, upper and lower values back. Initialize fills the
 * display properties from the SahLogic "loaded" flags. InitializeStates, once the item is entered,
 * asks the service for the status and both thresholds; the callbacks overwrite the threshold
 * strings and the decimal fields used for validation. The three commands check limits against
 * Maximum and the stored opposite threshold, then call a service method chosen by threshold type,
 * with scaling for that type.
 */
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model;
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Logger;
using Microsoft.Practices.Prism.Events;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Extension.Elvotix.ViewModels
{
    /// <summary>
    /// View model for a logic item of type Threshold. All device traffic goes through the logic
    /// service for the channel held in _channelIndex or in _sahLogic.ChannelIndex.
    /// </summary>
    public sealed class ThresholdLogicItemViewModel : LogicItemViewModel
    {
        private readonly ISahParameterServices _parameterServices;
        private readonly ISahLogicService _sahLogicService;
        private readonly IMessageBoxService _messageBoxService;
        private readonly ushort _channelIndex;
        private SahLogic _sahLogic;
        /// <summary>
        /// Holds the last value passed to InitializeStates. The update handler reads it to decide
        /// whether the threshold reads still need to run.
        /// </summary>
        private bool _entered = false;
        /// <summary>
        /// Set once InitializeStates has issued the threshold reads with a known type. It stops the
        /// update handler from issuing them again on later updates.
        /// </summary>
        private bool _allStatesInitialized = false;
        /// <summary>
        /// Holds the upper and lower thresholds in display units, filled only by the service
        /// callbacks. They stay 0 until those callbacks run, so the order checks in the change
        /// commands compare against 0 before that.
        /// </summary>
        private decimal _upperThresholdValue;
        private decimal _lowerThresholdValue;
        public string _inputDpt;
        public string _unit;
        /// <summary>
        /// Holds the per-type upper limit that Initialize sets. While no type is loaded it is 0, so
        /// any positive new value is rejected with the "exceeds maximum" message.
        /// </summary>
        public int _maximum;
        private string _upperThreshold;
        private string _lowerThreshold;
        private string _minimumExceedingTimeForUpperThreshold;
        private string _minimumExceedingTimeForLowerThreshold;
        private string _minimumDwellTime;
        private string _valueIfThresholdExceeded;
        private Status _valueIfBetweenThresholds;
        private string _valueIfThresholdUndershot;
        /// <summary>
        /// Values the user enters in the editors, in display units. For example, 21.5 means 21.5 °C
        /// for the temperature type; scaling to the wire format happens in the change methods.
        /// </summary>
        private double _newInputValue;
        private double _newUpperThresholdValue;
        private double _newLowerThresholdValue;
        private bool _isNotReadOnlyMode;
        private Visibility _integerUpDownVisibility;
        private Visibility _doubleUpDownVisibility;

        #region Commands

        /// <summary>
        /// Each command is created as a DelegateBasedCommand. OnSwitchToReadWriteEvent casts it
        /// back to that type to toggle CanExecuteFlag.
        /// </summary>
        public ICommand ChangeInputValueCommand { get; }
        public ICommand ChangeUpperThresholdValueCommand { get; }
        public ICommand ChangeLowerThresholdValueCommand { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Takes the channel index from sahLogic itself and fills the display properties at once.
        /// It does not subscribe to SahLogicUpdated, so later display changes come only from
        /// InitializeStates callbacks and further calls.
        /// </summary>
        public ThresholdLogicItemViewModel(SasDevice device, ISahParameterServices parameterServices, IEventAggregator eventAggregator, IMessageBoxService messageBoxService, SahLogic sahLogic, byte logicItemNumber) : base(device, LogicType.Threshold, logicItemNumber)
        {
            _sahLogicService = parameterServices.GetService<ISahLogicService>();
            _channelIndex = sahLogic.ChannelIndex;
            eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(OnSwitchToReadWriteEvent);
            // Initialize reads its argument, not _sahLogic, so it can run here before _sahLogic is
            // assigned further down.
            Initialize(sahLogic);

            ChangeInputValueCommand = new DelegateBasedCommand(ChangeInputValue);
            ChangeUpperThresholdValueCommand = new DelegateBasedCommand(ChangeUpperThresholdValue);
            ChangeLowerThresholdValueCommand = new DelegateBasedCommand(ChangeLowerThresholdValue);
            _parameterServices = parameterServices;

            _messageBoxService = messageBoxService;
            _sahLogic = sahLogic;
        }

        /// <summary>
        /// Takes the channel index as a separate argument and subscribes to SahLogicUpdated. It
        /// does not call Initialize, so the display properties stay unset until the first update
        /// event arrives.
        /// </summary>
        public ThresholdLogicItemViewModel(SasDevice device, SahLogic sahLogic, ushort channelIndex, ISahParameterServices parameterServices, IEventAggregator eventAggregator,
            IMessageBoxService messageBoxService, byte logicItemNumber) : base(device, LogicType.Threshold, logicItemNumber)
        {
            _channelIndex = channelIndex;
            _parameterServices = parameterServices;
            _sahLogicService = parameterServices.GetService<ISahLogicService>();
            _sahLogic = sahLogic;
            _sahLogic.SahLogicUpdated += SahLogic_SahLogicUpdated;
            eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(OnSwitchToReadWriteEvent);

            ChangeInputValueCommand = new DelegateBasedCommand(ChangeInputValue);
            ChangeUpperThresholdValueCommand = new DelegateBasedCommand(ChangeUpperThresholdValue);
            ChangeLowerThresholdValueCommand = new DelegateBasedCommand(ChangeLowerThresholdValue);

            _messageBoxService = messageBoxService;
        }

        #endregion

        /// <summary>
        /// Re-applies the configuration each time the SahLogic object reports an update. It also
        /// completes a threshold read that an earlier InitializeStates call had to skip.
        /// </summary>
        private void SahLogic_SahLogicUpdated(object sender, bool e)
        {
            try
            {
                Initialize(_sahLogic);
                // InitializeStates(true) skips the threshold reads while the type is not yet
                // loaded. This retries them once, after the type arrives, but only if the item was
                // entered and the reads have not run yet.
                if (_sahLogic.IsThresholdTypeLoaded && _entered && !_allStatesInitialized)
                {
                    InitializeStates(true);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged as a warning with the channel index and are not rethrown.
                // The event source therefore never sees the exception.
                Logger.GetLogger().LogWarning(string.Format("Error while initializing states for threshold channel {0}. {1}", _channelIndex, ex.Message), Array.Empty<object>());
            }
        }

        /// <summary> Event to switch from read to read/write mode. </summary>
        /// <param name="e"> Boolean event value. </param>
        private void OnSwitchToReadWriteEvent(bool e)
        {
            // An event value of true disables the item, and false enables it. The same flag then
            // drives the three commands and IsNotReadOnlyMode.
            IsEnabled = !e;
            ((DelegateBasedCommand)ChangeInputValueCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)ChangeUpperThresholdValueCommand).CanExecuteFlag = IsEnabled;
            ((DelegateBasedCommand)ChangeLowerThresholdValueCommand).CanExecuteFlag = IsEnabled;
            IsNotReadOnlyMode = IsEnabled;
        }

        /// <summary>
        /// Passing false only records the state. Passing true triggers a background read if
        /// parameters are missing and requests the status. It also requests both thresholds when
        /// the threshold type is known. The requests do not wait for the background read, and
        /// results arrive through the callbacks.
        /// </summary>
        public override void InitializeStates(bool entered)
        {
            _entered = entered;
            if (!entered)
                return;

            // Starts the channel read without waiting for it, so the requests below can run
            // against a channel that is still incomplete.
            if (!_sahLogicService.HasAllParameters(_channelIndex))
            {
                _parameterServices.ForceBackgroundReadingForChannel(_channelIndex);
            }

            //data = new byte[4] {10, 11, 12, *} -> update only last index data[*]
            _sahLogicService.GetLogicStatusThreshold(_sahLogic.ChannelIndex, data =>
            {
                // Only the last byte of the response is examined: 1 gives On, and any other value
                // gives Off.
                Result = data.Last() == 1 ? Status.On : Status.Off;
            });

            // Without a known type the thresholds cannot be scaled, so the reads are left for the
            // SahLogicUpdated handler to retry.
            if (_sahLogic.IsThresholdTypeLoaded)
            {
                _sahLogicService.GetUpperThreshold(_sahLogic.ChannelIndex, data =>
                {
                    // Takes the last four bytes of the response and combines them in order with
                    // BigEndian.Create; the response must hold at least four bytes. Scaling
                    // depends on the type. The A and W types divide by 1000, so a raw 2500 becomes
                    // "2.5A". The 9.xxx types divide by 100, so 2150 becomes "21.5°C". Percent
                    // maps 0–255 to 0–100, so 128 becomes round(50.196) = 50, shown as "50%".
                    var dataArray = data.Skip(data.Count() - 4).ToList();
                    var value = Extension.Elvotix.Utils.BigEndian.Create(dataArray[0], dataArray[1], dataArray[2], dataArray[3]);
                    if (_sahLogic.ThresholdType == ThresholdType.ADpt14019 || _sahLogic.ThresholdType == ThresholdType.WDpt14056)
                    {
                        var valueFloat = (float)value / 1000.0f;
                        UpperThreshold = $"{valueFloat}{Unit}";
                        // Keeps the scaled number as a decimal so that ChangeLowerThresholdValue
                        // can check a new lower value against it.
                        _upperThresholdValue = (decimal)valueFloat;
                    }
                    else if (_sahLogic.ThresholdType == ThresholdType.KWDpt9024 || _sahLogic.ThresholdType == ThresholdType.TemperatureDpt9001 || _sahLogic.ThresholdType == ThresholdType.LuxDpt9004 || _sahLogic.ThresholdType == ThresholdType.MADpt9021)
                    {
                        var valueFloat = (float)value / 100.0f;
                        UpperThreshold = $"{valueFloat}{Unit}";
                        _upperThresholdValue = (decimal)valueFloat;
                    }
                    else
                    {
                        // For the other integer types (meter pulses, Wh and kWh) the raw value is
                        // shown unscaled.
                        if (_sahLogic.ThresholdType == ThresholdType.PercentDpt5001)
                            value = (uint)Math.Round(100.0 * value / 255.0);
                        UpperThreshold = $"{value}{Unit}";
                        _upperThresholdValue = (decimal)value;
                    }
                });

                // Decodes exactly like the upper threshold. The result feeds the order check in
                // ChangeUpperThresholdValue.
                _sahLogicService.GetLowerThreshold(_sahLogic.ChannelIndex, data =>
                {
                    var dataArray = data.Skip(data.Count() - 4).ToList();
                    var value = Extension.Elvotix.Utils.BigEndian.Create(dataArray[0], dataArray[1], dataArray[2], dataArray[3]);
                    if (_sahLogic.ThresholdType == ThresholdType.ADpt14019 || _sahLogic.ThresholdType == ThresholdType.WDpt14056)
                    {
                        var valueFloat = (float)value / 1000.0f;
                        LowerThreshold = $"{valueFloat}{Unit}";
                        _lowerThresholdValue = (decimal)valueFloat;
                    }
                    else if (_sahLogic.ThresholdType == ThresholdType.KWDpt9024 || _sahLogic.ThresholdType == ThresholdType.TemperatureDpt9001 || _sahLogic.ThresholdType == ThresholdType.LuxDpt9004 || _sahLogic.ThresholdType == ThresholdType.MADpt9021)
                    {
                        var valueFloat = (float)value / 100.0f;
                        LowerThreshold = $"{valueFloat}{Unit}";
                        _lowerThresholdValue = (decimal)valueFloat;
                    }
                    else
                    {
                        if (_sahLogic.ThresholdType == ThresholdType.PercentDpt5001)
                            value = (uint)Math.Round(100.0 * value / 255.0);
                        LowerThreshold = $"{value}{Unit}";
                        _lowerThresholdValue = (decimal)value;
                    }
                });

                // Set once the requests are issued. Whether the callbacks have already run at this
                // point depends on the service.
                _allStatesInitialized = true;
            }
        }

        /// <summary>
        /// Changes input value.
        /// </summary>
        private void ChangeInputValue()
        {
            // Rejects values above the per-type Maximum with a formatted message and sends
            // nothing. Otherwise it sends the value, scaled for the wire, through the service
            // method for the current type. For example, percent 50 becomes round(127.5) = 128 as a
            // byte, and temperature 21.5 becomes 2150 as a ushort. Integer casts truncate, so 12.7
            // meter pulses are sent as 12.
            if (NewInputValue > Maximum)
            {
                ShowMessageBox(false, string.Format(LocalizableStrings.Messages["InputValueExceedMaxiumum"].ToString(), Maximum));
                return;
            }
            
            // isSaved stays false if no branch matches the type. In that case the message below is
            // shown as well.
            var isSaved = false;
            if (_sahLogic.ThresholdType == ThresholdType.PercentDpt5001)
                isSaved = _sahLogicService.ChangeThreshold1InputValue(_sahLogic.ChannelIndex, (byte)Math.Round(NewInputValue * 255.0 / 100.0));
            if (_sahLogic.ThresholdType == ThresholdType.MeterPulsesDpt5010)
                isSaved = _sahLogicService.ChangeThreshold2InputValue(_sahLogic.ChannelIndex, (byte)NewInputValue);
            if (_sahLogic.ThresholdType == ThresholdType.MeterPulsesDpt7001)
                isSaved = _sahLogicService.ChangeThreshold3InputValue(_sahLogic.ChannelIndex, (ushort)NewInputValue);
            if (_sahLogic.ThresholdType == ThresholdType.TemperatureDpt9001)
                isSaved = _sahLogicService.ChangeThreshold4InputValue(_sahLogic.ChannelIndex, (ushort)(100 * NewInputValue));
            if (_sahLogic.ThresholdType == ThresholdType.LuxDpt9004)
                isSaved = _sahLogicService.ChangeThreshold5InputValue(_sahLogic.ChannelIndex, (int)(100 * NewInputValue));
            if (_sahLogic.ThresholdType == ThresholdType.MADpt9021)
                isSaved = _sahLogicService.ChangeThreshold6InputValue(_sahLogic.ChannelIndex, (int)(100 * NewInputValue));
            if (_sahLogic.ThresholdType == ThresholdType.ADpt14019)
                isSaved = _sahLogicService.ChangeThreshold7InputValue(_sahLogic.ChannelIndex, (float)NewInputValue);
            if (_sahLogic.ThresholdType == ThresholdType.WDpt14056)
                isSaved = _sahLogicService.ChangeThreshold8InputValue(_sahLogic.ChannelIndex, (float)NewInputValue);
            if (_sahLogic.ThresholdType == ThresholdType.KWDpt9024)
                isSaved = _sahLogicService.ChangeThreshold9InputValue(_sahLogic.ChannelIndex, (int)(100 * NewInputValue));
            if (_sahLogic.ThresholdType == ThresholdType.WhDpt13010)
                isSaved = _sahLogicService.ChangeThreshold10InputValue(_sahLogic.ChannelIndex, (uint)NewInputValue);
            if (_sahLogic.ThresholdType == ThresholdType.KWhDpt13013)
                isSaved = _sahLogicService.ChangeThreshold11InputValue(_sahLogic.ChannelIndex, (uint)NewInputValue);

            // The message is shown only when the chosen service call returns false or no call was
            // made.
            ShowMessageBox(isSaved, LocalizableStrings.Messages["NotEnabledInEts"].ToString());
        }

        /// <summary>
        /// Changes upper threshold value.
        /// </summary>
        private void ChangeUpperThresholdValue()
        {
            // Runs three checks in order: at most Maximum, not below the stored lower threshold,
            // and IsChangeThresholdMireRenActive set. The first check that fails shows a message
            // and stops. Once all pass, the value is scaled per type like the input value, and the
            // service call's result is not inspected.
            if (NewUpperThresholdValue > Maximum)
            {
                ShowMessageBox(false, string.Format(LocalizableStrings.Messages["UpperThresholdValueExceedMaxiumum"].ToString(), Maximum));
                return;
            }
            else if ((decimal)NewUpperThresholdValue < _lowerThresholdValue)
            {
                ShowMessageBox(false, string.Format(LocalizableStrings.Messages["UpperThresholdLowerThanLowerThreshold"].ToString(), Maximum));
                return;
            }
            else if (!_sahLogic.IsChangeThresholdMireRenActive)
            {
                // In this branch the flag is false, so ShowMessageBox shows the message.
                ShowMessageBox(_sahLogic.IsChangeThresholdMireRenActive, LocalizableStrings.Messages["NotEnabledInEts"].ToString());
                return;
            }
            // Only one branch can match, because each tests a different ThresholdType. For the
            // percent type, 40 % becomes round(102.0) = 102 as a byte.
            if (_sahLogic.ThresholdType == ThresholdType.PercentDpt5001)
                _sahLogicService.ChangeThreshold1UpperThreshold(_sahLogic.ChannelIndex, (byte)Math.Round(NewUpperThresholdValue * 255.0 / 100.0));
            if (_sahLogic.ThresholdType == ThresholdType.MeterPulsesDpt5010)
                _sahLogicService.ChangeThreshold2UpperThreshold(_sahLogic.ChannelIndex, (byte)(NewUpperThresholdValue));
            if (_sahLogic.ThresholdType == ThresholdType.MeterPulsesDpt7001)
                _sahLogicService.ChangeThreshold3UpperThreshold(_sahLogic.ChannelIndex, (ushort)NewUpperThresholdValue);
            if (_sahLogic.ThresholdType == ThresholdType.TemperatureDpt9001)
                _sahLogicService.ChangeThreshold4UpperThreshold(_sahLogic.ChannelIndex, (ushort)(100 * NewUpperThresholdValue));
            if (_sahLogic.ThresholdType == ThresholdType.LuxDpt9004)
                _sahLogicService.ChangeThreshold5UpperThreshold(_sahLogic.ChannelIndex, (int)(100 * NewUpperThresholdValue));
            if (_sahLogic.ThresholdType == ThresholdType.MADpt9021)
                _sahLogicService.ChangeThreshold6UpperThreshold(_sahLogic.ChannelIndex, (int)(100 * NewUpperThresholdValue));
            if (_sahLogic.ThresholdType == ThresholdType.ADpt14019)
                _sahLogicService.ChangeThreshold7UpperThreshold(_sahLogic.ChannelIndex, (float)NewUpperThresholdValue);
            if (_sahLogic.ThresholdType == ThresholdType.WDpt14056)
                _sahLogicService.ChangeThreshold8UpperThreshold(_sahLogic.ChannelIndex, (float)NewUpperThresholdValue);
            if (_sahLogic.ThresholdType == ThresholdType.KWDpt9024)
                _sahLogicService.ChangeThreshold9UpperThreshold(_sahLogic.ChannelIndex, (int)(100 * NewUpperThresholdValue));
            if (_sahLogic.ThresholdType == ThresholdType.WhDpt13010)
                _sahLogicService.ChangeThreshold10UpperThreshold(_sahLogic.ChannelIndex, (uint)NewUpperThresholdValue);
            if (_sahLogic.ThresholdType == ThresholdType.KWhDpt13013)
                _sahLogicService.ChangeThreshold11UpperThreshold(_sahLogic.ChannelIndex, (uint)NewUpperThresholdValue);
        }

        /// <summary>
        /// Changes lower threshold value.
        /// </summary>
        private void ChangeLowerThresholdValue()
        {
            // Mirrors ChangeUpperThresholdValue. It rejects values above Maximum or above the
            // stored upper threshold, and values when the change flag is off. It then sends the
            // scaled value without checking the service result. A lower value equal to the upper
            // one, for example 30 and 30, is accepted.
            if (NewLowerThresholdValue > Maximum)
            {
                ShowMessageBox(false, string.Format(LocalizableStrings.Messages["LowerThresholdValueExceedMaxiumum"].ToString(), Maximum));
                return;
            }
            else if ((decimal)NewLowerThresholdValue > _upperThresholdValue)
            {
                ShowMessageBox(false, string.Format(LocalizableStrings.Messages["UpperThresholdLowerThanLowerThreshold"].ToString(), Maximum));
                return;
            }
            else if (!_sahLogic.IsChangeThresholdMireRenActive)
            {
                ShowMessageBox(_sahLogic.IsChangeThresholdMireRenActive, LocalizableStrings.Messages["NotEnabledInEts"].ToString());
                return;
            }
            // Scaling matches the other change methods: ×255/100 with rounding for percent, ×100
            // for the 9.xxx types, float for A and W, and a plain cast for the rest.
            if (_sahLogic.ThresholdType == ThresholdType.PercentDpt5001)
                _sahLogicService.ChangeThreshold1LowerThreshold(_sahLogic.ChannelIndex, (byte)Math.Round(NewLowerThresholdValue * 255.0 / 100.0));
            if (_sahLogic.ThresholdType == ThresholdType.MeterPulsesDpt5010)
                _sahLogicService.ChangeThreshold2LowerThreshold(_sahLogic.ChannelIndex, (byte)NewLowerThresholdValue);
            if (_sahLogic.ThresholdType == ThresholdType.MeterPulsesDpt7001)
                _sahLogicService.ChangeThreshold3LowerThreshold(_sahLogic.ChannelIndex, (ushort)NewLowerThresholdValue);
            if (_sahLogic.ThresholdType == ThresholdType.TemperatureDpt9001)
                _sahLogicService.ChangeThreshold4LowerThreshold(_sahLogic.ChannelIndex, (ushort)(100 * NewLowerThresholdValue));
            if (_sahLogic.ThresholdType == ThresholdType.LuxDpt9004)
                _sahLogicService.ChangeThreshold5LowerThreshold(_sahLogic.ChannelIndex, (int)(100 * NewLowerThresholdValue));
            if (_sahLogic.ThresholdType == ThresholdType.MADpt9021)
                _sahLogicService.ChangeThreshold6LowerThreshold(_sahLogic.ChannelIndex, (int)(100 * NewLowerThresholdValue));
            if (_sahLogic.ThresholdType == ThresholdType.ADpt14019)
                _sahLogicService.ChangeThreshold7LowerThreshold(_sahLogic.ChannelIndex, (float)NewLowerThresholdValue);
            if (_sahLogic.ThresholdType == ThresholdType.WDpt14056)
                _sahLogicService.ChangeThreshold8LowerThreshold(_sahLogic.ChannelIndex, (float)NewLowerThresholdValue);
            if (_sahLogic.ThresholdType == ThresholdType.KWDpt9024)
                _sahLogicService.ChangeThreshold9LowerThreshold(_sahLogic.ChannelIndex, (int)(100 * NewLowerThresholdValue));
            if (_sahLogic.ThresholdType == ThresholdType.WhDpt13010)
                _sahLogicService.ChangeThreshold10LowerThreshold(_sahLogic.ChannelIndex, (uint)NewLowerThresholdValue);
            if (_sahLogic.ThresholdType == ThresholdType.KWhDpt13013)
                _sahLogicService.ChangeThreshold11LowerThreshold(_sahLogic.ChannelIndex, (uint)NewLowerThresholdValue);
        }

        /// <summary>
        /// Shows message box.
        /// </summary>
        /// <param name="isEnabled">if it is enabled</param>
        /// <param name="message">message</param>
        private void ShowMessageBox(bool isEnabled, string message)
        {
            // The flag is inverted: a message appears only when isEnabled is false. The caption is
            // empty.
            if (!isEnabled)
                _messageBoxService.ShowInformation(message, string.Empty, true);
        }

        /// <summary>
        /// Initializes visibility of properties according to threshold type.
        /// </summary>
        /// <param name="sahLogic"></param>
        private void Initialize(SahLogic sahLogic)
        {
            // Each type branch runs only when that type is selected and its own threshold set,
            // numbered 1 to 11, reports loaded. InputDpt is reset to "-" first, so it stays "-"
            // when the set is not loaded yet. Unit and Maximum keep their earlier values in that
            // case.
            if (sahLogic.IsThresholdTypeLoaded)
            {
                InputDpt = "-";
                if (sahLogic.ThresholdType == ThresholdType.PercentDpt5001 && sahLogic.IsThresholdLoadeed(1))
                {
                    InputDpt = "0 % ... 100 % | 5.001";
                    Unit = "%";
                    Maximum = 100;
                    UpperThreshold = $"{sahLogic.UpperThreshold1}{Unit}";
                    LowerThreshold = $"{sahLogic.LowerThreshold1}{Unit}";
                }
                if (sahLogic.ThresholdType == ThresholdType.MeterPulsesDpt5010 && sahLogic.IsThresholdLoadeed(2))
                {
                    InputDpt = "Meter pulses | 5.010";
                    Unit = "";
                    Maximum = 255;
                    UpperThreshold = $"{sahLogic.UpperThreshold2}{Unit}";
                    LowerThreshold = $"{sahLogic.LowerThreshold2}{Unit}";
                }
                if (sahLogic.ThresholdType == ThresholdType.MeterPulsesDpt7001 && sahLogic.IsThresholdLoadeed(3))
                {
                    InputDpt = "Meter pulses | 7.001";
                    Unit = "";
                    Maximum = 65535;
                    UpperThreshold = $"{sahLogic.UpperThreshold3}{Unit}";
                    LowerThreshold = $"{sahLogic.LowerThreshold3}{Unit}";
                }
                if (sahLogic.ThresholdType == ThresholdType.TemperatureDpt9001 && sahLogic.IsThresholdLoadeed(4))
                {
                    InputDpt = "Temperature | 9.001";
                    Unit = "°C";
                    Maximum = 250;
                    UpperThreshold = $"{sahLogic.UpperThreshold4}{Unit}";
                    LowerThreshold = $"{sahLogic.LowerThreshold4}{Unit}";
                }
                if (sahLogic.ThresholdType == ThresholdType.LuxDpt9004 && sahLogic.IsThresholdLoadeed(5))
                {
                    InputDpt = "Lux | 9.004";
                    Unit = "Lux";
                    Maximum = 100000;
                    UpperThreshold = $"{sahLogic.UpperThreshold5}{Unit}";
                    LowerThreshold = $"{sahLogic.LowerThreshold5}{Unit}";
                }
                if (sahLogic.ThresholdType == ThresholdType.MADpt9021 && sahLogic.IsThresholdLoadeed(6))
                {
                    InputDpt = "mA | 9.021";
                    Unit = "mA";
                    Maximum = 240000;
                    UpperThreshold = $"{sahLogic.UpperThreshold6}{Unit}";
                    LowerThreshold = $"{sahLogic.LowerThreshold6}{Unit}";
                }
                if (sahLogic.ThresholdType == ThresholdType.ADpt14019 && sahLogic.IsThresholdLoadeed(7))
                {
                    InputDpt = "A | 14.019";
                    Unit = "A";
                    Maximum = 24;
                    UpperThreshold = $"{sahLogic.UpperThreshold7/100}{Unit}";
                    LowerThreshold = $"{sahLogic.LowerThreshold7/100}{Unit}";
                }
                if (sahLogic.ThresholdType == ThresholdType.WDpt14056 && sahLogic.IsThresholdLoadeed(8))
                {
                    InputDpt = "W | 14.056";
                    Unit = "W";
                    Maximum = 10000;
                    UpperThreshold = $"{sahLogic.UpperThreshold8}{Unit}";
                    LowerThreshold = $"{sahLogic.LowerThreshold8}{Unit}";
                }
                if (sahLogic.ThresholdType == ThresholdType.KWDpt9024 && sahLogic.IsThresholdLoadeed(9))
                {
                    InputDpt = "kW | 9.024";
                    Unit = "kW";
                    Maximum = 10;
                    UpperThreshold = $"{sahLogic.UpperThreshold9/100}{Unit}";
                    LowerThreshold = $"{sahLogic.LowerThreshold9/100}{Unit}";
                }
                if (sahLogic.ThresholdType == ThresholdType.WhDpt13010 && sahLogic.IsThresholdLoadeed(10))
                {
                    InputDpt = "Wh | 13.010";
                    Unit = "Wh";
                    // Maximum is an int, so int.MaxValue is the highest bound the check allows.
                    // The change commands then send these values as uint.
                    Maximum = int.MaxValue;
                    UpperThreshold = $"{sahLogic.UpperThreshold10}{Unit}";
                    LowerThreshold = $"{sahLogic.LowerThreshold10}{Unit}";
                }
                if (sahLogic.ThresholdType == ThresholdType.KWhDpt13013 && sahLogic.IsThresholdLoadeed(11))
                {
                    InputDpt = "kWh | 13.013";
                    Unit = "kWh";
                    Maximum = int.MaxValue;
                    UpperThreshold = $"{sahLogic.UpperThreshold11}{Unit}";
                    LowerThreshold = $"{sahLogic.LowerThreshold11}{Unit}";
                }

                // Both editors are hidden first, then exactly one is shown. The mA, A, W, kW and
                // temperature types get the decimal editor, and every other type, Lux included,
                // gets the integer editor.
                DoubleUpDownVisibility = Visibility.Collapsed;
                IntegerUpDownVisibility = Visibility.Collapsed;
                if (sahLogic.ThresholdType == ThresholdType.MADpt9021 || sahLogic.ThresholdType == ThresholdType.ADpt14019 ||
                    sahLogic.ThresholdType == ThresholdType.WDpt14056 || sahLogic.ThresholdType == ThresholdType.KWDpt9024 ||
                    sahLogic.ThresholdType == ThresholdType.TemperatureDpt9001)
                    DoubleUpDownVisibility = Visibility.Visible;
                else
                    IntegerUpDownVisibility = Visibility.Visible;
            }

            // Maps the configured reaction to a localized text. NoReaction uses "NoReaction", On
            // uses "One" and Off uses "Zero". Any other value leaves the previous text in place.
            if (sahLogic.IsResultIfUpperThresholdIsExceededLoaded)
            {
                if (sahLogic.ResultIfUpperThresholdIsExceeded == ThresholdResult.NoReaction)
                    ValueIfThresholdExceeded = LocalizableStrings.Messages["NoReaction"].ToString();
                if (sahLogic.ResultIfUpperThresholdIsExceeded == ThresholdResult.On)
                    ValueIfThresholdExceeded = LocalizableStrings.Messages["One"].ToString();
                if (sahLogic.ResultIfUpperThresholdIsExceeded == ThresholdResult.Off)
                    ValueIfThresholdExceeded = LocalizableStrings.Messages["Zero"].ToString();
            }

            if (sahLogic.IsMinDurationOfOvershootLoaded)
            {
                // The stored duration is in seconds. For example, 3725 s is shown as "01:02:05".
                MinimumExceedingTimeForUpperThreshold = TimeSpan.FromSeconds(sahLogic.MinDurationOfOvershoot).ToString("hh\\:mm\\:ss");
            }

            // Uses the same mapping as the exceeded case, applied to the undershoot reaction.
            if (sahLogic.IsResultIfLowerThresholdIsDroppedBelowLoaded)
            {
                if (sahLogic.ResultIfLowerThresholdIsDroppedBelow == ThresholdResult.NoReaction)
                    ValueIfThresholdUndershot = LocalizableStrings.Messages["NoReaction"].ToString();
                if (sahLogic.ResultIfLowerThresholdIsDroppedBelow == ThresholdResult.On)
                    ValueIfThresholdUndershot = LocalizableStrings.Messages["One"].ToString();
                if (sahLogic.ResultIfLowerThresholdIsDroppedBelow == ThresholdResult.Off)
                    ValueIfThresholdUndershot = LocalizableStrings.Messages["Zero"].ToString();
            }

            if (sahLogic.IsMinDurationOfUndershootLoaded)
            {
                MinimumExceedingTimeForLowerThreshold = TimeSpan.FromSeconds(sahLogic.MinDurationOfUndershoot).ToString("hh\\:mm\\:ss");
            }

            // A value of 1 means monitoring between the thresholds is on, and any other value
            // means off. The dwell time is shown only when monitoring is on, and "-" is shown
            // otherwise. It is updated only once its own loaded flag is set.
            if (sahLogic.IsMonitorRangeBetweenThresholdsActiveLoaded)
            {
                ValueIfBetweenThresholds = sahLogic.IsMonitorRangeBetweenThresholdsActive == 1 ? Status.On : Status.Off;
                if (sahLogic.IsMinimumDwellTimeBetweenThresholdsLoaded)
                {
                    if (sahLogic.IsMonitorRangeBetweenThresholdsActive == 1)
                        MinimumDwellTime = TimeSpan.FromSeconds(sahLogic.MinimumDwellTimeBetweenThresholds).ToString("hh\\:mm\\:ss");
                    else
                        MinimumDwellTime = "-";
                }
            }
        }

        #region Properties

        /// <summary>
        /// The display properties have private setters and raise a change notification on every
        /// assignment, even when the value is unchanged. Only Initialize and the service callbacks
        /// write them.
        /// </summary>
        public string InputDpt
        {
            get => _inputDpt;
            private set { _inputDpt = value; OnPropertyChanged(nameof(InputDpt)); }
        }

        public string Unit
        {
            get => _unit;
            private set { _unit = value; OnPropertyChanged(nameof(Unit)); }
        }

        public int Maximum
        {
            get => _maximum;
            private set { _maximum = value; OnPropertyChanged(nameof(Maximum)); }
        }

        public string UpperThreshold
        {
            get => _upperThreshold;
            private set { _upperThreshold = value; OnPropertyChanged(nameof(UpperThreshold)); }
        }

        public string LowerThreshold
        {
            get => _lowerThreshold;
            private set { _lowerThreshold = value; OnPropertyChanged(nameof(LowerThreshold)); }
        }

        public string MinimumExceedingTimeForUpperThreshold
        {
            get => _minimumExceedingTimeForUpperThreshold;
            private set { _minimumExceedingTimeForUpperThreshold = value; OnPropertyChanged(nameof(MinimumExceedingTimeForUpperThreshold)); }
        }

        public string MinimumExceedingTimeForLowerThreshold
        {
            get => _minimumExceedingTimeForLowerThreshold;
            private set { _minimumExceedingTimeForLowerThreshold = value; OnPropertyChanged(nameof(MinimumExceedingTimeForLowerThreshold)); }
        }

        public string MinimumDwellTime
        {
            get => _minimumDwellTime;
            private set { _minimumDwellTime = value; OnPropertyChanged(nameof(MinimumDwellTime)); }
        }

        public string ValueIfThresholdExceeded
        {
            get => _valueIfThresholdExceeded;
            private set { _valueIfThresholdExceeded = value; OnPropertyChanged(nameof(ValueIfThresholdExceeded)); }
        }

        public Status ValueIfBetweenThresholds
        {
            get => _valueIfBetweenThresholds;
            private set { _valueIfBetweenThresholds = value; OnPropertyChanged(nameof(ValueIfBetweenThresholds)); }
        }

        public string ValueIfThresholdUndershot
        {
            get => _valueIfThresholdUndershot;
            private set { _valueIfThresholdUndershot = value; OnPropertyChanged(nameof(ValueIfThresholdUndershot)); }
        }

        /// <summary>
        /// The editors bind to these values, and the setters do not validate. Checks against
        /// Maximum and the opposite threshold happen only when a change command runs.
        /// </summary>
        public double NewInputValue
        {
            get => _newInputValue;
            set { _newInputValue = value; OnPropertyChanged(nameof(NewInputValue)); }
        }

        public double NewUpperThresholdValue
        {
            get => _newUpperThresholdValue;
            set { _newUpperThresholdValue = value; OnPropertyChanged(nameof(NewUpperThresholdValue)); }
        }

        public double NewLowerThresholdValue
        {
            get => _newLowerThresholdValue;
            set { _newLowerThresholdValue = value; OnPropertyChanged(nameof(NewLowerThresholdValue)); }
        }

        /// <summary>
        /// Mirrors IsEnabled and is updated only by OnSwitchToReadWriteEvent.
        /// </summary>
        public bool IsNotReadOnlyMode
        {
            get => _isNotReadOnlyMode;
            set { _isNotReadOnlyMode = value; OnPropertyChanged(nameof(IsNotReadOnlyMode)); }
        }

        /// <summary>
        /// Only Initialize sets this pair, and it sets it only when the threshold type is loaded;
        /// before that both keep their default value.
        /// </summary>
        public Visibility IntegerUpDownVisibility
        {
            get => _integerUpDownVisibility;
            set { _integerUpDownVisibility = value; OnPropertyChanged(nameof(IntegerUpDownVisibility)); }
        }

        public Visibility DoubleUpDownVisibility
        {
            get => _doubleUpDownVisibility;
            set { _doubleUpDownVisibility = value; OnPropertyChanged(nameof(DoubleUpDownVisibility)); }
        }

        #endregion
    }
}
