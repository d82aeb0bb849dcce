/*
 * Defines a device model that derives from Dgsx6451DeviceBase and turns on the same five optional
 * capability flags as Dgs16451Device.
 */
using Microsoft.Practices.Prism.Events;
using lanleLor.Base.Interfaces;

namespace Extension.Dgsx.Model
{
    public class Dgs26451Device : Dgsx6451DeviceBase
    {
        /// <summary>
        /// Passes 2 as the first base argument. This is the only difference from Dgs16451Device,
        /// which passes 1.
        /// </summary>
        public Dgs26451Device(IHelpDisplayer helpDisplayer, ICommunicationController communicationController, IEventAggregator eventAggregator, IConnectionController connectionController) : base(2, helpDisplayer, communicationController, eventAggregator, connectionController)
        {
            // These flags are set after the base constructor has run, so they replace any values
            // the base assigned to them.
            Capabilities.HasLightColorControl = true;
            Capabilities.HasOperatingHours = true;
            Capabilities.HasUnadressedBallastsFeature = true;
            Capabilities.CanAcknowledgeFault = true;
            Capabilities.HasBroadcastTelegram = true;
        }
    }
}
