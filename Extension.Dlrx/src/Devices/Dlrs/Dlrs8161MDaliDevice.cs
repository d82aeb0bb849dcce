/*
 * Sets up a DALI part with one output, 64 ballasts and 16 groups. Its constants and features match
 * the Dlra4811DaliDevice except for the group count: ballast reset, automatic addressing and
 * reports are enabled.
 */
using Microsoft.Practices.Prism.Events;
using Extension.Dlrx.Interfaces;
using lanleLor.Base.Interfaces;

namespace Extension.Dlrx.Devices.Dlrs
{
    internal sealed class Dlrs8161MDaliDevice : DlrxDaliDeviceBase
    {
        const byte CommunicationObjectConst = 0x05;
        const byte CommunicationPropertyConst = 0xC9;
        const byte NumberOfOutputsConst = 1;
        const byte NumberOfBallastsPerOutputConst = 64;
        const byte NumberOfGroupsPerOutputConst = 16;

        public Dlrs8161MDaliDevice(IHelpDisplayer helpDisplayer, ICommunicationController communicationController, IEventAggregator eventAggregator)
            : base(helpDisplayer, communicationController, eventAggregator, NumberOfOutputsConst, NumberOfBallastsPerOutputConst, NumberOfGroupsPerOutputConst, CommunicationObjectConst, CommunicationPropertyConst)
        {
            Capabilities.HasResetBallastFeature = true;
            Capabilities.HasAutomaticAddressingFeature = true;

            Capabilities.CanProvideReports = true;

            // Copied once, when the part is built.
            IndividualAddress = communicationController.Communication.DeviceAccess.IndividualAddress;
        }
    }
}
