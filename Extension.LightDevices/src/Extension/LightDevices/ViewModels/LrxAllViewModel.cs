/*
 * Keeps an all-outputs view in step with one device. It builds a row for each device output, adds
 * the rows to the inherited Outputs list and subscribes to the device's bulk status events. Each
 * event carries a byte array whose position i is applied to the i-th row, so the rows must stay in
 * device output order. OnEnter asks the device to refresh every output, and the answers arrive
 * through those events. Dispose removes the same seven subscriptions the constructor adds.
 */
using System.Collections.Generic;
using System.Linq;
using Extension.DALI;
using Extension.LightDevices.Events;
using Extension.LightDevices.Interfaces;
using Extension.LightDevices.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Extension.DALI.Model;

namespace Extension.LightDevices.ViewModels
{
    public class LrxAllViewModel : AllViewModel
    {
        private readonly ITalmevioDevice _device;
        private readonly IHelpDisplayer _helpDisplayer;
        /// <summary>
        /// Typed list of the same row objects held in Outputs, in device output order, so handlers
        /// can read each row's ControlFunction.
        /// </summary>
        private readonly List<LrxOutputRowViewModel> _rows;

        public LrxAllViewModel(byte channel, ITalmevioDevice device, IDispatcherService dispatcherService, IHelpDisplayer helpDisplayer, IEventAggregator eventAggregator)
            : base(AllViewMode.OnlyGroups, channel, true, device.Capabilities, dispatcherService, eventAggregator)
        {
            _device = device;
            _helpDisplayer = helpDisplayer;
            // The order of device.Outputs decides which byte array position maps to which row.
            _rows = new List<LrxOutputRowViewModel>(device.Outputs.Select(output => new LrxOutputRowViewModel(this, output, device)));
            Outputs.AddRange(_rows);

            _device.BrightnessValuesReceivedForAllChannels += DeviceBrightnessValuesReceived;
            _device.SensorsValuesReceivedForAllChannels += DeviceSensorsValuesReceived;
            _device.SwitchStatusesReceivedForAllChannels += DeviceSwitchStatusesReceived;
            _device.FunctionStatusReceived += DeviceFunctionStatusReceived;
            _device.StaircaseFunctionStatusReceivedForAllChannels += StaircaseFunctionStatusReceivedForAllChannels;
            _device.LightControlStatusReceivedForAllChannels += DeviceLightControlStatusReceivedForAllChannels;
            _device.SlaveFunctionStatusReceivedForAllChannels += DeviceSlaveFunctionStatusReceivedForAllChannels;
        }

        /// <summary>
        /// Updates only rows whose ControlFunction matches: 0 sets Off, 1 sets On, and any other
        /// byte leaves the row unchanged. For example, with e = {1, 7} and both rows matching, row
        /// 0 becomes On and row 1 keeps its status. e must not be longer than the row list.
        /// </summary>
        private void HandleAllChannelsFunctionStatus(byte[] e, ControlFunction controlFunction)
        {
            for (var i = 0; i < e.Length; i++)
            {
                var row = _rows[i];
                if (row.ControlFunction != controlFunction)
                {
                    continue;
                }

                if (e[i] == 0)
                {
                    row.AdditionalFunctionStatus = AdditionalFunctionStatus.Off;
                }
                else if (e[i] == 1)
                {
                    row.AdditionalFunctionStatus = AdditionalFunctionStatus.On;
                }
            }
        }

        private void DeviceSlaveFunctionStatusReceivedForAllChannels(object sender, byte[] e)
        {
            HandleAllChannelsFunctionStatus(e, ControlFunction.SlaveFunction);
        }

        private void DeviceLightControlStatusReceivedForAllChannels(object sender, byte[] e)
        {
            HandleAllChannelsFunctionStatus(e, ControlFunction.CntrlFunction);
        }

        private void StaircaseFunctionStatusReceivedForAllChannels(object sender, byte[] e)
        {
            for (var i = 0; i < e.Length; i++)
            {
                // Unlike the function handler, this updates every row and turns any byte other
                // than 0 or 1 into NotAvailable, so e = {0, 1, 5} gives Off, On, NotAvailable.
                var status = AdditionalFunctionStatus.NotAvailable;
                if (e[i] == 0)
                {
                    status = AdditionalFunctionStatus.Off;
                }
                else if (e[i] == 1)
                {
                    status = AdditionalFunctionStatus.On;
                }

                Outputs.ElementAt(i).StairFunctionStatus = status;
            }
        }

        private void DeviceFunctionStatusReceived(object sender, FunctionStatusReadEventArgs e)
        {
            // Uses the event's channel as a position in Outputs. Each row also listens to this
            // event and sets the same status when the channel equals its ItemIndex.
            Outputs.ElementAt(e.Channel).AdditionalFunctionStatus = e.Status;
        }

        private void DeviceSwitchStatusesReceived(object sender, byte[] e)
        {
        }

        private void DeviceBrightnessValuesReceived(object sender, byte[] e)
        {
            // Brightness values are applied by position, starting at the first output; sensor
            // values below work the same way.
            byte index = 0;
            foreach (var brightnessValue in e)
                Outputs[index++].BrightnessLevel = brightnessValue;
        }

        private void DeviceSensorsValuesReceived(object sender, byte[] e)
        {
            byte index = 0;
            foreach (var sensorValue in e)
                Outputs[index++].SensorValue = sensorValue;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // The refreshed values come back through the bulk events subscribed in the
            // constructor.
            _device?.ScheduleAllOutputsStatusRefresh();
            _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils.GetHelpSource("Extension.DALI.Help.DLRSHelp_all_{0}.html", typeof(DlrsConsts).Assembly));
        }

        public override void Dispose()
        {
            // Removes every handler the constructor added, so the device's events no longer reach
            // this view model.
            base.Dispose();
            _device.BrightnessValuesReceivedForAllChannels -= DeviceBrightnessValuesReceived;
            _device.SensorsValuesReceivedForAllChannels -= DeviceSensorsValuesReceived;
            _device.SwitchStatusesReceivedForAllChannels -= DeviceSwitchStatusesReceived;
            _device.FunctionStatusReceived -= DeviceFunctionStatusReceived;
            _device.StaircaseFunctionStatusReceivedForAllChannels -= StaircaseFunctionStatusReceivedForAllChannels;
            _device.LightControlStatusReceivedForAllChannels -= DeviceLightControlStatusReceivedForAllChannels;
            _device.SlaveFunctionStatusReceivedForAllChannels -= DeviceSlaveFunctionStatusReceivedForAllChannels;
        }
    }
}
