/*
 * Defines a device model that derives from Dgsx6451DeviceBase and turns on five optional
 * capability flags when it is constructed.
 */
using Microsoft.Practices.Prism.Events;
using lanleLor.Base.Interfaces;

namespace Extension.Dgsx.Model
{
    public class Dgs16451Device : Dgsx6451DeviceBase
    {
        /// <summary>
        /// Passes 1 as the first base argument. Dgs26451Device enables the same flags and differs
        /// only by passing 2.
        /// </summary>
        public Dgs16451Device(IHelpDisplayer helpDisplayer, ICommunicationController communicationController, IEventAggregator eventAggregator, IConnectionController connectionController) : base(1, helpDisplayer, communicationController, eventAggregator, connectionController)
        {
            // These flags are set after the base constructor has finished, so they replace any
            // values the base gave these Capabilities members.
            Capabilities.HasLightColorControl = true;
            Capabilities.HasOperatingHours = true;
            Capabilities.HasUnadressedBallastsFeature = true;
            Capabilities.CanAcknowledgeFault = true;
            Capabilities.HasBroadcastTelegram = true;
        }
    }
}
