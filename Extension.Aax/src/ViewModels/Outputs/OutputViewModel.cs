/*
 * Drives one output channel tab: it shows the channel's physical and input values, lets either be
 * forced or reset, and recalls or stores scenes for a selected scene number. The parent routes
 * channel, state and scene data to the matching Update overload. Forcing a value, switching
 * configuration mode, typing a scene number and changes on Properties all feed shared flags that
 * decide which editors and scene commands are enabled. Forcing the physical value locks the input
 * editor and vice versa, and both scene commands need the selected number to be among this
 * output's assigned scene numbers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using lanleLor.Aax.Interfaces;
using lanleLor.Aax.Model;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Model;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Base.ViewModels;
using lanleLor.GUI.ViewModels;

using Microsoft.Practices.Prism;

using AAxChannelData = lanleLor.Aax.Model.AaxChannelData;

namespace lanleLor.Aax.ViewModels.Outputs
{
    public class OutputViewModel : TabItemViewModelBase
    {
        private readonly IDispatcherService _dispatcherService;
        private readonly IAaxDevice _device;
        private readonly IHelpDisplayer _helpDisplayer;

        /// <summary>
        /// Lock status shown beside each value, set from the device's state data in
        /// Update(RdStateData).
        /// </summary>
        private Status _physicalValueOverwritten;
        private Status _inputValueOverwritten;
        /// <summary>
        /// True when the number in SceneNumber is one of this output's assigned scene numbers; it
        /// holds the result for the last text that parsed as a byte.
        /// </summary>
        private bool _assignmentExists;
        /// <summary>
        /// Scene configuration of this output, read once in the constructor and used to validate
        /// the selected scene number and to allow storing.
        /// </summary>
        private readonly AaxReadSceneConfig _sceneConfig;
        private readonly DelegateBasedCommand _recallScene;
        private readonly DelegateBasedCommand _storeScene;

        public ICommand RecallScene => _recallScene;
        public ICommand StoreScene => _storeScene;
        /// <summary>
        /// Set only by SetConfigurationMode; both scene commands and the re-enabling of the value
        /// editors require it.
        /// </summary>
        private bool _isInConfigurationMode;
        /// <summary>
        /// Set when a physical value is written and cleared on reset; while set, the input editor
        /// is locked and neither scene command can run.
        /// </summary>
        private bool _isPhysicalValueForced;
        /// <summary>
        /// Set when an input value is written and cleared on reset; while set, the physical editor
        /// and RecallScene are locked, while StoreScene does not check it.
        /// </summary>
        private bool _isInputValueForced;
        private bool _scenesOperationsEnabled;

        /// <summary>
        /// True only when this output has a scene instance in use and Properties reports no forced
        /// operation and no failure; recomputed whenever Properties raises a change.
        /// </summary>
        public bool ScenesOperationsEnabled
        {
            get => _scenesOperationsEnabled;
            private set
            {
                _scenesOperationsEnabled = value;
                OnPropertyChanged(nameof(ScenesOperationsEnabled));
            }
        }

        private bool _isPhysicalValueEnabled = true;
        public bool IsPhysicalValueEnabled
        {
            get => _isPhysicalValueEnabled;
            private set
            {
                _isPhysicalValueEnabled = value;
                OnPropertyChanged(nameof(IsPhysicalValueEnabled));
            }
        }

        private bool _isInputValueEnabled = true;
        public bool IsInputValueEnabled
        {
            get => _isInputValueEnabled;
            private set
            {
                _isInputValueEnabled = value;
                OnPropertyChanged(nameof(IsInputValueEnabled));
            }
        }

        /// <summary>
        /// Fixed at construction; when false, AssignedScenes is never built and stays null.
        /// </summary>
        public bool SceneInstanceIsInUse { get; }

        public OutputViewProperties Properties { get; }
        public ValueViewModelBase PhysicalValue { get; }

        public Status PhysicalValueOverwritten
        {
            get => _physicalValueOverwritten;
            private set
            {
                _physicalValueOverwritten = value;
                OnPropertyChanged(nameof(PhysicalValueOverwritten));
            }
        }

        public ValueViewModelBase InputValue { get; }

        public Status InputValueOverwritten
        {
            get => _inputValueOverwritten;
            private set
            {
                _inputValueOverwritten = value;
                OnPropertyChanged(nameof(InputValueOverwritten));
            }
        }

        public IntCustomUpDownViewModel SceneNumber { get; }

        public IEnumerable<AssignedScene> AssignedScenes { get; }

        public OutputViewModel(int outputIndex, IAaxDevice device, IDispatcherService dispatcherService, IHelpDisplayer helpDisplayer)
        {
            _helpDisplayer = helpDisplayer;
            _dispatcherService = dispatcherService;
            _device = device;

            Properties = new OutputViewProperties(outputIndex, device.GetOutputType(outputIndex), device);
            // Tabs are lettered from the index, since 65 is 'A': index 0 gives "A" and index 2
            // gives "C".
            Caption = Convert.ToChar(65 + outputIndex).ToString(CultureInfo.InvariantCulture);
            PhysicalValue = CreatePhysicalValueViewModel((byte)outputIndex, device);
            // Both editors start disabled and are enabled by SetConfigurationMode.
            PhysicalValue.IsEnabled = false;
            InputValue = CreateInputValueViewModel((byte)outputIndex, device);
            InputValue.IsEnabled = false;

            SceneNumber = CreateSceneNumberSelector();

            SceneNumber.PropertyChanged += SceneNumberPropertyChanged;

            // RecallScene sends the output index and the zero-based position of the selected
            // number in the assigned scene list, not the number itself.
            _recallScene = new DelegateBasedCommand(() =>
            {
                byte assignedSceneNumber = (byte) Properties.OutputIndex;
                byte sceneNumber = (byte) GetAssignmentNumber((byte) SceneNumber.Value);

                _device.RecallScene(assignedSceneNumber, sceneNumber);
            });

            _storeScene = new DelegateBasedCommand(() =>
            {
                byte assignedSceneNumber = (byte)Properties.OutputIndex;
                byte sceneNumber = (byte)GetAssignmentNumber((byte)SceneNumber.Value);

                _device.SetSceneValue(assignedSceneNumber, sceneNumber);
                // The read-back uses the one-based position, matching the sceneIndex + 1 numbering
                // in InitializeAssignedScenes; e.g. with assigned numbers 0, 5, 12 and 12
                // selected, position 2 is stored and 3 is scheduled for reading.
                _device.ScheduleSceneRead(assignedSceneNumber, (byte) (sceneNumber + 1));
            });


            var overviewConfiguration = device.ReadConfigOverview;
            // Must be set before ValidateSceneNumber below, which reads it; that call also needs
            // the two commands created above.
            _sceneConfig = device.SceneConfigs.ElementAt(outputIndex);
            SceneInstanceIsInUse = overviewConfiguration.CheckIsScenesIstanceIsInUse((byte)outputIndex);
            if (SceneInstanceIsInUse)
            {
                AssignedScenes = InitializeAssignedScenes((byte)outputIndex, device);
            }

            // Sets the initial assignment flag for the default scene number 1; the commands stay
            // disabled because configuration mode is still off.
            ValidateSceneNumber();

            // Any change on Properties, such as one coming from Update(RdStateData), recomputes
            // all three enabled flags.
            Properties.PropertyChanged += (sender, args) =>
            {
                UpdateInputValueEnabledFlag();
                UpdatePhysicalInputEnabledFlag();
                UpdateSceneOperationsEnabledFlag();
            };
        }

        public void Update(AaxChannelData channelData)
        {
            // The device calculates the physical value from the raw output value; the input value
            // is converted from raw bytes using the channel's configured object data type.
            PhysicalValue.SetValue(_device.CalculateOutputValue(channelData.OutputValue, channelData.ChannelIndex));
            InputValue.SetValue(_device.ConversionService.ConvertBytesToValue(channelData.InputSignal, _device.ChannelsConfigurations.ElementAt(channelData.ChannelIndex).ObjectDataType));
        }

        public void Update(RdSceneData rdSceneData)
        {
            // Scene 0 marks an unassigned slot, the same value InitializeAssignedScenes skips, so
            // it is ignored.
            if (rdSceneData.AssignedScene == 0)
            {
                return;
            }

            // The assigned scene is changed through the dispatcher service; a scene number with no
            // matching entry changes nothing.
            _dispatcherService.Invoke(() =>
            {
                var assignedScene = AssignedScenes.FirstOrDefault(@as => @as.SceneNumber == rdSceneData.AssignedScene);
                if (assignedScene != null)
                {
                    assignedScene.AssignedValue = rdSceneData.AssignedValueForScene;
                    assignedScene.AssignedPhysicalValue = _device.ScalePhysicalValue(rdSceneData.AssignedValueForScene, rdSceneData.ChannelNumber);
                }
            }, DispatcherPriority.Normal);
        }
        public void Update(RdStateData rdStateData)
        {
            // InputSignalOverwritten sets the physical value's lock and ObjectValueOverwritten the
            // input value's; Properties takes the rest of the state.
            PhysicalValueOverwritten = rdStateData.InputSignalOverwritten ? Status.Locked : Status.None;
            InputValueOverwritten = rdStateData.ObjectValueOverwritten ? Status.Locked : Status.None;

            Properties.Update(rdStateData);
        }

        public override void SetConfigurationMode(bool isConfigurationModeEnabled)
        {
            // Only the editors' and selector's IsEnabled change here and the forced flags are
            // kept; ValidateSceneNumber then refreshes both commands for the new mode.
            _isInConfigurationMode = isConfigurationModeEnabled;
            PhysicalValue.IsEnabled = isConfigurationModeEnabled;
            InputValue.IsEnabled = isConfigurationModeEnabled;
            SceneNumber.IsEnabled = isConfigurationModeEnabled;
            ValidateSceneNumber();
        }

        public override void OnEnter()
        {
            base.OnEnter();
            _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("lanleLor.Aax.Help.AaxHelpChannel_{0}.html"));
            // Asks the device to refresh this channel's output data cyclically.
            _device.ScheduleCyclicRefreshOfOutputChannelData((byte) Properties.OutputIndex);
        }

        /// <summary>
        /// Makes the physical editor follow the input: it is locked while the input is forced and
        /// reopened only in configuration mode, and outside that mode nothing is re-enabled here.
        /// </summary>
        private void UpdatePhysicalInputEnabledFlag()
        {
            IsPhysicalValueEnabled = Properties.ForcedOperation == Status.None &&
                                     Properties.Failure == Failure.None;

            if (_isInputValueForced)
            {
                PhysicalValue.DisableAllOperations();
                return;
            }

            if (_isInConfigurationMode)
            {
                PhysicalValue.EnabledAllOperations();
            }
        }

        /// <summary>
        /// Mirror of UpdatePhysicalInputEnabledFlag: the input editor is locked while the physical
        /// value is forced and reopened only in configuration mode.
        /// </summary>
        private void UpdateInputValueEnabledFlag()
        {
            IsInputValueEnabled = Properties.ForcedOperation == Status.None &&
                                  Properties.Failure == Failure.None;

            if (_isPhysicalValueForced)
            {
                InputValue.DisableAllOperations();
                return;
            }

            if (_isInConfigurationMode)
            {
                InputValue.EnabledAllOperations();
            }
        }

        private void UpdateSceneOperationsEnabledFlag()
        {
            ScenesOperationsEnabled = SceneInstanceIsInUse &&
                                      Properties.ForcedOperation == Status.None &&
                                      Properties.Failure == Failure.None;
        }

        /// <summary>
        /// Builds one entry per nonzero assigned scene number, numbered by its one-based position;
        /// e.g. numbers 7, 0, 9 yield entries (1, 7) and (3, 9), all with the output type's unit.
        /// </summary>
        private IEnumerable<AssignedScene> InitializeAssignedScenes(byte outputIndex, IAaxDevice device)
        {
            var assignedScenes = new List<AssignedScene>();

            for (var sceneIndex = 0;
                sceneIndex < device.SceneConfigs.ElementAt(outputIndex).AssignedSceneNumbers.Count();
                sceneIndex++)
            {
                var sceneNumber =
                    device.SceneConfigs.ElementAt(outputIndex).AssignedSceneNumbers.ElementAt(sceneIndex);

                if (sceneNumber == 0)
                {
                    continue;
                }

                assignedScenes.Add(new AssignedScene((byte)(sceneIndex+1), sceneNumber)
                {
                    Unit = device.GetOutputType(outputIndex).GetUnit()
                });

            }

            return assignedScenes;
        }

        private ValueViewModelBase CreatePhysicalValueViewModel(byte outputIndex, IAaxDevice device)
        {
            // Item1 and Item2 of the device's range become the editor's minimum and maximum.
            var range = device.GetOutputPhysicalValuesRange(outputIndex);
            EditableOutputParams<double> editabelAaxOutputParams = new EditableOutputParams<double>
            {
                DefaultValue = 0.0d,
                RefreshType = Refreshtype.Periodically,
                Range = new MinMax<double>(range.Item1, range.Item2),
                WriteValue = val =>
                {
                    // Writing marks the physical value as forced, which locks the input editor and
                    // blocks both scene commands until reset.
                    device.SetPhysicalValue(val, outputIndex);
                    _isPhysicalValueForced = true;
                    UpdateInputValueEnabledFlag();
                    UpdateCommandsCanExecuteFlag();
                },
                ResetValue = () =>
                {
                    // Reset clears the forced flag and recomputes the same states.
                    device.ResetPhysicalValue(outputIndex);
                    _isPhysicalValueForced = false;
                    UpdateInputValueEnabledFlag();
                    UpdateCommandsCanExecuteFlag();
                },
                Unit = device.GetOutputType(outputIndex).GetUnit()
            };
            return new EditableDoubleOutputViewModel(editabelAaxOutputParams);
        }

        private ValueViewModelBase CreateInputValueViewModel(byte outputIndex, IAaxDevice device)
        {
            // The channel range is cast to int to fit the integer editor.
            var range = device.ChannelInformation.GetMinMaxValuesForChannelValue(outputIndex);
            var editableAaxOutputParams = new EditableOutputParams<int>
            {
                DefaultValue = 0,
                RefreshType = Refreshtype.Periodically,
                Range = new MinMax<int>((int)range.Item1, (int)range.Item2),
                WriteValue = val =>
                {
                    // Writing marks the input as forced, which locks the physical editor and
                    // blocks RecallScene until reset.
                    device.SetInputValue(val, outputIndex);
                    _isInputValueForced = true;
                    UpdatePhysicalInputEnabledFlag();
                    UpdateCommandsCanExecuteFlag();
                },
                ResetValue = () =>
                {
                    device.ResetInputValue(outputIndex);
                    _isInputValueForced = false;
                    UpdatePhysicalInputEnabledFlag();
                    UpdateCommandsCanExecuteFlag();
                },
                Unit = String.Empty
            };

            return new EditableIntOutputViewModel(editableAaxOutputParams);
        }

        private IntCustomUpDownViewModel CreateSceneNumberSelector()
        {
            // Scene numbers run from 1 to 64; the selector starts disabled and only
            // SetConfigurationMode enables it.
            IntCustomUpDownViewModel upDownViewModel = new IntCustomUpDownViewModel
            {
                Value = 1,
                Minimum = 1,
                Maximum = 64,
                ResetButtonVisibility = Visibility.Collapsed,
                WriteButtonVisibility = Visibility.Collapsed,
                ConfirmValueWhenFocusIsLost = true,
                IsEnabled = false
            };

            return upDownViewModel;
        }

        private void SceneNumberPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes of Text revalidate the selected number.
            if (e.PropertyName == "Text")
            {
                ValidateSceneNumber();
            }
        }

        private int GetAssignmentNumber(byte sceneNumber)
        {
            // Returns the zero-based position of the number in the assigned list, e.g. 5 in 0, 5,
            // 12 gives 1.
            return _device.SceneConfigs.ElementAt(Properties.OutputIndex).AssignedSceneNumbers.ToList().IndexOf(sceneNumber);
        }

        private void ValidateSceneNumber()
        {
            // Text that does not parse as a byte, such as an empty box, leaves the previous flag
            // and command states unchanged.
            if (Byte.TryParse(SceneNumber.Text, out byte sceneNumber))
            {
                var sceneAssignment = _sceneConfig.AssignedSceneNumbers;

                _assignmentExists = sceneAssignment.Contains(sceneNumber);
                UpdateCommandsCanExecuteFlag();
            }
        }

        private void UpdateCommandsCanExecuteFlag()
        {
            // The flags are set through the dispatcher service; StoreScene also needs the scene
            // config to allow overwriting and, unlike RecallScene, does not check input forcing.
            _dispatcherService.Invoke(() =>
            {
                _recallScene.CanExecuteFlag = _assignmentExists &&
                                              _isInConfigurationMode &&
                                              !_isPhysicalValueForced &&
                                              !_isInputValueForced;
                
                _storeScene.CanExecuteFlag = _assignmentExists && 
                                             _sceneConfig.CanOverwriteScenes && 
                                             _isInConfigurationMode &&
                                             !_isPhysicalValueForced;
            }, DispatcherPriority.Normal);
        }
    }
}
