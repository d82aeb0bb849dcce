/*
 * Registers one gateway model with the base extension and decides whether its firmware is usable.
 * CheckApplicationVersion accepts only the versions listed as supported for the device name. For a
 * set of older versions it shows an upgrade notice without waiting and returns the same text, and
 * for all other versions it returns an error text. GetOperationRequestsToBeExecutedAfterConnecting
 * keeps the base requests first, then appends device reads in a fixed order, ending with two
 * requests per lamp group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Extension.Dlrx.Devices.DLRA;
using Extension.DALI.Localization;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Talmevio;
using lanleLor.Communication.Operations;

namespace Extension.Dlrx.Devices.DLRS
{
    public class Dlrs8Extension : TalmevioExtensionBase
    {
        /// <summary>
        /// Passed to the base constructor as the device type, together with 8 and the name of the
        /// simulation resource.
        /// </summary>
        private const UInt16 DLRS8DeviceType = 41048;

        public Dlrs8Extension(IBranding branding)
            : base(branding, DLRS8DeviceType, 8, "Extension.Dlrx.Simulation.DLRS.sim")
        {
            DeviceBrandingData.ApplicationName = (String)LocalizableStrings.Messages["DLRS8_ApplicationName"];
            // ProductRange is built from ApplicationName, so ApplicationName must be assigned on
            // the line before; in the other order the earlier value would be used.
            DeviceBrandingData.ProductRange = GetProductRange(DeviceBrandingData.ProductRangeName, DeviceBrandingData.DeviceName, DeviceBrandingData.ApplicationName);
        }

        public override Boolean CheckApplicationVersion(String applicationVersion, out String message)
        {
            IEnumerable<String> supportedDevices = GetSupportedDevices(DeviceBrandingData.DeviceName);

            // The match is an exact string comparison, so "1.4" and "1.40" count as different
            // versions.
            if (supportedDevices.Contains(applicationVersion))
            {
                message = string.Empty;

                return true;
            }
            else
            {
                // DLR/S Firmware 1.0 - 1.3 can be upgraded to 1.4
                if (new[] { "1.0", "1.1", "1.2", "1.3" }.Contains(applicationVersion))
                {
                    var messageText = string.Format((String)LocalizableStrings.Messages["UpgradeFirmware"], "DLR/S", "1.4");

                    // BeginInvoke queues the box on the UI thread and returns at once, so the
                    // caller gets false without waiting for the user to close it; it needs
                    // Application.Current to be set.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, 
                        new Action(() =>
                        {
                            MessageBox.Show(messageText);
                        }));

                    message = messageText;
                }
                else
                {
                    // Any version that is neither supported nor in the upgradable list, including
                    // null, gets this text.
                    message = LocalizableStrings.Messages["FirmwareVersionError"].ToString();
                }

                return false;
            }
        }

        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            // The base requests are copied first so they run before the ones added here.
            List<IOperationRequest> operationRequests = new List<IOperationRequest>(base.GetOperationRequestsToBeExecutedAfterConnecting());

            if (DeviceDescription.HasDALIFirmware)
            {
                // First throws InvalidOperationException if no property has this name; every
                // lookup below behaves the same way.
                operationRequests.Add(new OperationRequest(DeviceInfo.Properties.First(p => p.Name == "ReadMemory")));
            }
            
            operationRequests.Add(new OperationRequest(DeviceInfo.Properties.First(p => p.Name == "AutomaticAddressing")));
            operationRequests.Add(new OperationRequest(DeviceInfo.Properties.First(p => p.Name == "DeviceConfiguration")));

            operationRequests.Add(new OperationRequest(DeviceInfo.Properties.First(p => p.Name == "EcuVersion")));
            operationRequests.Add(new OperationRequest(DeviceInfo.Properties.First(p => p.Name == "UsedAddress")));
            operationRequests.Add(new OperationRequest(DeviceInfo.Properties.First(p => p.Name == "SlaveCompare")));
            operationRequests.Add(new OperationRequest(DeviceInfo.Properties.First(p => p.Name == "SlaveOnOff")));
            operationRequests.Add(new OperationRequest(DeviceInfo.Properties.First(p => p.Name == "SlaveConflict")));
            operationRequests.Add(new OperationRequest(DeviceInfo.Properties.First(p => p.Name == "SlaveFailures")));
            operationRequests.Add(new OperationRequest(DeviceInfo.Properties.First(p => p.Name == "LampFailures")));

            // With NumberOfGroups 16 this adds G0Name, SlavesInGroup0 through G15Name,
            // SlavesInGroup15, which is 32 requests, interleaved per group; with 0 it adds none.
            for (int groupIterator = 0; groupIterator < DeviceDescription.NumberOfGroups; groupIterator++)
            {
                operationRequests.Add(new OperationRequest(DeviceInfo.Properties.First(p => p.Name == $"G{groupIterator}Name")));
				operationRequests.Add(new OperationRequest(DeviceInfo.Properties.First(p => p.Name == $"SlavesInGroup{groupIterator}")));
			}

            return operationRequests;
        }
    }
}
