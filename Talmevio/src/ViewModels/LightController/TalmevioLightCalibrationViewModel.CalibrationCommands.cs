/*
 * Turns three commands into single-byte property writes that run at once on the communication
 * controller, and mirrors the device's reported calibration value into bindable state. The
 * constructor subscribes to PropertyChanged on every Read object of the data extension. Unload
 * must detach those same handlers before base cleanup. The toggle command depends on
 * CalibrationIsRunning, which only the change handler sets.
 */
using System.ComponentModel;
using System.Windows;
using Knx.Bus.Common;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Communication.Operations;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.ViewModels.LightController
{
    /// <summary>
    /// ViewModel for Talmevio light controller calibration
    /// </summary>
    public class TalmevioLightCalibrationViewModel : LightCalibrationViewModelBase
    {
        public TalmevioLightCalibrationViewModel(ICommunicationControllerService communicationControllerService, IConnectionController connectionController, IEventAggregator eventAggregator, ICommandUtils commandUtils, DataExtension dataExtension)
            :
            base(communicationControllerService, connectionController, eventAggregator, commandUtils, dataExtension)
        {
            CalibrationStatusVisibility = Visibility.Collapsed;

            foreach (var data in dataExtension.DataExt)
            {
                ((INotifyPropertyChanged)data.Read).PropertyChanged += TalmevioLightCalibrationViewModelPropertyChanged;
            }
            // One builder instance is shared by all three commands.
            IBuilder builder = new OperationBasedBuilder();
            ToggleCalibration = new DelegateBasedCommand(() =>
                                                        {
                                                            // Writes the inverse of the last reported state:
                                                            // while running it sends 0 to stop, otherwise 1 to
                                                            // start.
                                                            var calibrationValue = new[] { CalibrationIsRunning ? (byte)0 : (byte)1 };
                                                            // The three writes differ only in their first
                                                            // argument and operation name; each sends one
                                                            // unsigned byte.
                                                            var operation = ((IChainable)builder).WriteProperty(0xE4, 9, calibrationValue, PropertyDataType.UnsignedChar, 1).BuildOperation("ToggleCalibration");
                                                            CommunicationController.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
                                                        });
            ArtificialLight = new DelegateBasedCommand(() =>
                                                       {
                                                           // Always writes 1; there is no matching command that
                                                           // writes 0 here.
                                                           var operation = ((IChainable)builder).WriteProperty(0xE2, 9, new byte[] { 1 }, PropertyDataType.UnsignedChar, 1).BuildOperation("StartArtificialLightCalibration");
                                                           CommunicationController.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
                                                       });

            DayLight = new DelegateBasedCommand(() =>
                                                {
                                                    var operation = ((IChainable)builder).WriteProperty(0xE3, 9, new byte[] { 1 }, PropertyDataType.UnsignedChar, 1).BuildOperation("StartDaylightCalibration");
                                                    CommunicationController.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
                                                });
        }

        private void TalmevioLightCalibrationViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The LightCalibration member is resolved at runtime, and only when that property name
            // changes.
            dynamic data = sender;
            if (e.PropertyName == "LightCalibration")
            {
                // A null reading leaves the current state untouched.
                if (data.LightCalibration == null)
                {
                    return;
                }
                // A value of 1 sets enabled, checked 1 and running true. A value of 2 leaves
                // enabled false but sets running true, because any nonzero value other than the
                // unavailable 255 counts as running.
                LightCalibrationIsEnabled = data.LightCalibration == (byte)1;
                IsEnableDisableCalibrationButtonChecked = (byte)data.LightCalibration;
                CalibrationIsRunning = (byte)data.LightCalibration != 0 && (byte)data.LightCalibration != LightCalibrationUnavailableFlag;
            }
        }
    
        public override void Unload()
        {
            // Without detaching, the Read objects keep referencing this instance and keep updating
            // it after the page closes.
            foreach (var data in _dataExtension.DataExt)
            {
                ((INotifyPropertyChanged)data.Read).PropertyChanged -= TalmevioLightCalibrationViewModelPropertyChanged;
            }
            base.Unload();
        }
        /// <summary>
        /// The new keyword hides the base Factory so the delegate returns this concrete type.
        /// </summary>
        public new delegate TalmevioLightCalibrationViewModel Factory();
    }
}
