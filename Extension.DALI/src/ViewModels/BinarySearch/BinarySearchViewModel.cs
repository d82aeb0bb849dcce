/*
 * Runs an interactive binary search that narrows 64 ballast addresses on one channel down to a
 * single one. Starting creates a BinarySearchAlgorithm over 64 elements and runs its first step.
 * Each later answer goes to ExecuteNextBinarySearchStep, which advances the algorithm, activates
 * the matching step row, recolors the visualization and sends the current range to the device as a
 * mask. Once the step number reaches 7, the chosen element is reported, selected in the address
 * list and switched alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace Extension.DALI.ViewModels.BinarySearch
{
    public class BinarySearchViewModel : ViewModelBase, ICancellableViewModel, IBinarySearchExecutor
    { 
        private readonly IDaliDevice _daliDevice;
        private readonly IEventAggregator _eventAggregator;
        private readonly BallastMaskEncoder _ballastMaskEncoder;
        private List<BinarySearchStepViewModel> _steps;
        private AddressesAndGroupsViewModel _addressesAndGroupsViewModel;
        /// <summary>
        /// Set once an element has been found, so that the next start first clears the previous
        /// result.
        /// </summary>
        private bool _needReset;
        /// <summary>
        /// Stays null until the first start, so ExecuteNextBinarySearchStep needs
        /// StartBinarySearchLogic to have run first.
        /// </summary>
        private BinarySearchAlgorithm _binarySearchAlgorithm;
        private string _finalMessage = string.Empty;

        public ICanCancelController CanCancelController { get; set; }
        public ICommand StartBinarySearch { get; }
        public ICommand CancelBinarySearch { get; }
        public ViewModelBase AdditionalButtons => null;
        public string CancelButtonCaption => LocalizableStrings.Instance["Close"].ToString();
        public Visibility CancelButtonVisibility => Visibility.Visible;
        public byte CurrentChannel { get; }
        public string FinalMessage
        {
            get => _finalMessage;
            private set
            {
                _finalMessage = value;
                OnPropertyChanged(nameof(FinalMessage));
            }
        }
       
        public bool CanCancel() => true;

        public List<BinarySearchStepViewModel> Steps
        {
            get => _steps;
            private set
            {
                _steps = value;
                OnPropertyChanged(nameof(Steps));
            }
        }

        public BinarySearchVisualizationViewModel Visualization { get; }

        public BinarySearchViewModel(byte currentChannel, IDaliDevice device, IEventAggregator eventAggregator, AddressesAndGroupsViewModel addressesAndGroupsViewModel)
        {
            _daliDevice = device;
            _eventAggregator = eventAggregator;
            _ballastMaskEncoder = new BallastMaskEncoder();
            _addressesAndGroupsViewModel = addressesAndGroupsViewModel;
            Visualization = new BinarySearchVisualizationViewModel();
            // Creates six step rows, one for each halving of 64 addresses. Each row gets its index
            // and this instance as its executor.
            Steps = Enumerable.Range(0, 6).Select(i => new BinarySearchStepViewModel(i, this)).ToList();
            StartBinarySearch = new DelegateBasedCommand(StartBinarySearchLogic);
            CancelBinarySearch = new DelegateBasedCommand(StopBinarySearchLogic);
            CurrentChannel = currentChannel;
        }

        /// <summary>
        /// Only publishes the busy-indicator event with a null payload; the search state is reset
        /// by CancelBinarySearch instead.
        /// </summary>
        public void Cancel()
        {
            _eventAggregator.GetEvent<BusyIndicatorViewModelEvent>().Publish(null);
        }

        public void ExecuteNextBinarySearchStep(bool isElementVisibleInCurrentRange)
        {
            _binarySearchAlgorithm.ExecuteStep(isElementVisibleInCurrentRange);
            var currentStep = _binarySearchAlgorithm.CurrentStep;
            // Step numbers 1 to 6 map to list indices 0 to 5. Lower and Upper are zero-based and
            // are shown one-based, so a range of 0..31 is displayed as 1..32.
            if (currentStep.Step < 7)
            {
                _steps[currentStep.Step - 1].Activate(currentStep.Lower + 1, currentStep.Upper + 1);
                Visualization.MarkStatus(currentStep.Lower, currentStep.Upper, ItemStatus.Used);
                var mask = _ballastMaskEncoder.Encode(currentStep.Lower, currentStep.Upper);
                _daliDevice.SwitchOnOffBallasts(CurrentChannel, mask);
            }
            else
            {
                byte[] mask;
                int element;
                // In the final step, the answer picks the element: a visible result keeps Lower,
                // otherwise Upper is taken and marked as the single used cell.
                if(isElementVisibleInCurrentRange) 
                { 
                    element = currentStep.Lower;
                }
                else
                {
                    element = currentStep.Upper;
                    Visualization.MarkStatus(currentStep.Upper, element, ItemStatus.Used);
                }
                // The final mask covers only the chosen element. The message shows element + 1,
                // while Select receives the zero-based value.
                mask = _ballastMaskEncoder.Encode(element, element);
                FinalMessage = string.Format(LocalizableStrings.Instance["ThereYouGoItsBallast"].ToString(), element + 1);
                _addressesAndGroupsViewModel.Select(element);
                _daliDevice.SwitchOnOffBallasts(CurrentChannel, mask);
                _needReset = true;
                ((DelegateBasedCommand)StartBinarySearch).CanExecuteFlag = true;
            }
        }
        
        private void StartBinarySearchLogic()
        {
            if (_needReset)
            {
                Reset();
            }

            ((DelegateBasedCommand)StartBinarySearch).CanExecuteFlag = false;
            // A new algorithm is created on every start. Its first step runs with true before the
            // user has answered, so the first range can be shown and switched.
            _binarySearchAlgorithm = new BinarySearchAlgorithm(64);
            _binarySearchAlgorithm.ExecuteStep(true);
            var currentStep = _binarySearchAlgorithm.CurrentStep;
            _steps[currentStep.Step - 1].Activate(currentStep.Lower + 1, currentStep.Upper + 1);
            Visualization.MarkStatus(currentStep.Lower, currentStep.Upper, ItemStatus.Used);
            var mask = _ballastMaskEncoder.Encode(currentStep.Lower, currentStep.Upper);
            _daliDevice.SwitchOnOffBallasts(CurrentChannel, mask);
        }

        private void StopBinarySearchLogic()
        {
            Reset();
        }

        /// <summary>
        /// Clears the result text and address selection and re-enables Start. It also returns all
        /// cells to NotUsed and replaces the step rows, which raises the Steps change notification.
        /// </summary>
        private void Reset()
        {
            FinalMessage = string.Empty;
            _addressesAndGroupsViewModel.CurrentSelectedAddress = null;
            ((DelegateBasedCommand)StartBinarySearch).CanExecuteFlag = true;
            Visualization.Reset();
            Steps = Enumerable.Range(0, 6).Select(i => new BinarySearchStepViewModel(i, this)).ToList();
        }
    }
}
