/*
 * View model for one fan on one or more outputs. The constructor builds a caption from the output
 * labels and the fan type, then picks the matching fan control view model. As an IFanDataReceiver
 * it takes fan data callbacks: speed goes to that control and limit bytes become the Limitation
 * status, while stage and status callbacks are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.GUI.Controls;
using lanleLor.Base.Interfaces;
using lanleLor.GUI.Views;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using Extension.Hvac.Model;
using lanleLor.Utils;
using lanleLor.Base.ViewModels;

namespace Extension.Hvac.ViewModels
{
    public class FanViewModel : ViewModelBase, IFanDataReceiver
    {
        private FanType _fanType;
        private Status _valueOverwritten;
        private Status _limitation;
        private Status _directOperation;
        
        public Status ValueOverwritten
        {
            get { return _valueOverwritten; }
            private set
            {
                _valueOverwritten = value;
                OnPropertyChanged(() => ValueOverwritten);
            }
        }

        public Status Limitation
        {
            get { return _limitation; }
            private set
            {
                _limitation = value;
                OnPropertyChanged(() => Limitation);
            }
        }

        public Status DirectionOperation
        {
            get { return _directOperation; }
            private set
            {
                _directOperation = value;
                OnPropertyChanged(() => DirectionOperation);
            }
        }

        public FanType FanType
        {
            get { return _fanType; }
            private set
            {
                _fanType = value;
                OnPropertyChanged(() => FanType);
            }
        }

        public FanControlViewModel FanControlViewModel { get; }

        public FanViewModel(IEnumerable<byte> outputs, FanType fanType, ICommunicationController communicationController)
        {
            FanType = fanType;

            // outputs is enumerated up to four times, so a lazy sequence is evaluated again each
            // time. One output shows its own label, and several show the labels of the lowest and
            // highest index joined by "..", so {2, 3, 5} shows the labels for 2 and 5. An empty
            // sequence makes Min throw InvalidOperationException.
            var outputsStr = outputs.Count() == 1 ? $"{'A'.Offset(outputs.ElementAt(0))}" : $"{'A'.Offset(outputs.Min())}..{'A'.Offset(outputs.Max())}";
            Caption = $"{LocalizableStrings.Messages["Output"]} {outputsStr}: {GetCaption(fanType) }";

            // Any other FanType leaves FanControlViewModel null, and OnFanSpeed then throws
            // NullReferenceException.
            switch (fanType)
            {
                case FanType.OneLevel:
                    FanControlViewModel = new OneStageFanControl();
                    break;
                case FanType.MultiLevel:
                    FanControlViewModel = new MultipleStageFanControl(communicationController);
                    break;
                case FanType.Continuous:
                    FanControlViewModel = new ContinuousFanControl();
                    break;
            }
        }

        public void OnFanSpeed(byte speed)
        {
            FanControlViewModel.OnFanSpeed(speed);
        }

        public void OnFanStage(byte stage){}

        /// <summary>
        /// If every limit byte is zero the result is Warning, and any non-zero byte gives Error, so
        /// [0, 0] gives Warning and [0, 3] gives Error. An empty array also gives Warning because
        /// All is true on empty input. A null array throws.
        /// </summary>
        public void OnFanLimit(byte[] limits)
        {
            Limitation = limits.All(b => b == 0) ? Status.Warning : Status.Error;
        }

        public void OnFanStatus(FanStatus status){}

        /// <summary>
        /// Any exception from the localized string lookup or its ToString call is caught and yields
        /// an empty caption part, so the constructor that calls this still finishes. Unknown fan
        /// types also give an empty string.
        /// </summary>
        public string GetCaption(FanType fanType)
        {
            try
            {
                switch (fanType)
                {
                    case FanType.OneLevel:
                        return LocalizableStrings.Messages["1StageFan"].ToString();
                    case FanType.MultiLevel:
                        return LocalizableStrings.Messages["3StageFan"].ToString();
                    case FanType.Continuous:
                        return LocalizableStrings.Messages["ContinuesFan"].ToString();
                    default:
                        return string.Empty;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
