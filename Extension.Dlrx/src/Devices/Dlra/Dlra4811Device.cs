/*
 * Builds the Dlra4811 device from a DALI part and a light-controller part with 8 channels and 4
 * light sensors.
 */
using Microsoft.Practices.Prism.Events;
using lanleLor.Base.Interfaces;

namespace Extension.Dlrx.Devices.Dlra
{
    public sealed class Dlra4811Device : DlrxDeviceBase
    {
        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public Dlra4811Device(IHelpDisplayer helpDisplayer, ICommunicationController communicationController, IEventAggregator eventAggregator)
            : base(communicationController)
        {
            DaliDevice = new Dlra4811DaliDevice(helpDisplayer, communicationController, eventAggregator);
            // DaliDevice must already be set here, because the light part takes its output names
            // from the DALI groups.
            TalmevioDevice = new Dlra4811LightDevice(communicationController, 8, 4, DaliDevice);
        }   
 
        #endregion
    }
}
