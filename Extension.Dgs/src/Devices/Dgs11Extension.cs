/*
 * Registers a second gateway model the same way and, once connected, supplies an ordered list of
 * requests. The list holds one configuration command that carries a ten-byte payload, followed by
 * six property requests that carry none, returned in the order they were added.
 */
using System.Collections.Generic;
using System.Linq;

using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;

using Extension.DALI.Localization;
using lanleLor.Talmevio;


namespace Extension.Dgs.Devices
{
    public class Dgs11Extension : DaliExtensionBase
    {
        public const ushort Dgs11DeviceType = 40985;

        public Dgs11Extension(IBranding branding)
            : base(branding, Dgs11DeviceType, 8, "Extension.Dgs.Simulation.DGS11.sim")
        {
            DeviceBrandingData.ApplicationName = (string)LocalizableStrings.Messages["DGS11_ApplicationName"];
            // Must follow the name assignment, since the product range is derived from
            // ApplicationName.
            DeviceBrandingData.ProductRange = GetProductRange(DeviceBrandingData.ProductRangeName, DeviceBrandingData.DeviceName, DeviceBrandingData.ApplicationName);
        }

        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            var requests = new List<IOperationRequest>();
            var p_AddrFrom0_RequestBytes = new byte[] { 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 };
            // Only byte 2 varies: 1 for the old communication model, 0 otherwise, so an old-model
            // device sends {1,0,1,0,0,0,0,0,0,0}.
            p_AddrFrom0_RequestBytes[2] = this.DeviceDescription.DaliParams.IsOldCommunicationModel ? (byte)1 : (byte)0;

            // First throws InvalidOperationException when no property has this name, so each name
            // used here must exist in the device info.
            requests.Add(new OperationRequest(this.DeviceInfo.Properties.First(p => p.Name == "ConfigurationCommand"), p_AddrFrom0_RequestBytes));
            requests.Add(new OperationRequest(this.DeviceInfo.Properties.First(p => p.Name == "EcuVersion")));
            requests.Add(new OperationRequest(this.DeviceInfo.Properties.First(p => p.Name == "SlaveCompare")));
            requests.Add(new OperationRequest(this.DeviceInfo.Properties.First(p => p.Name == "SlaveFailures")));
            requests.Add(new OperationRequest(this.DeviceInfo.Properties.First(p => p.Name == "LampFailures")));
            requests.Add(new OperationRequest(this.DeviceInfo.Properties.First(p => p.Name == "UsedAddress")));
            requests.Add(new OperationRequest(this.DeviceInfo.Properties.First(p => p.Name == "SlaveOnOff")));
            return requests;
        }
    }
}
