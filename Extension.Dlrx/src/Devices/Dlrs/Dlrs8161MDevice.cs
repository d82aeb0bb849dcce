/*
 * Builds the Dlrs8161M device from a DALI part and a light-controller part with 16 channels and 8
 * light sensors.
 */
using Microsoft.Practices.Prism.Events;
using lanleLor.Base.Interfaces;

namespace Extension.Dlrx.Devices.Dlrs
{
    public sealed class Dlrs8161MDevice : DlrxDeviceBase
    {
        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public Dlrs8161MDevice(IHelpDisplayer helpDisplayer, ICommunicationController communicationController, IEventAggregator eventAggregator)
            : base(communicationController)
        {
            DaliDevice = new Dlrs8161MDaliDevice(helpDisplayer, communicationController, eventAggregator);
            // DaliDevice is assigned first because the light part is handed it to name its outputs
            // after DALI groups.
            TalmevioDevice = new Dlrs8161MLightDevice(communicationController, 16, 8, DaliDevice);
        }    
        #endregion
    }
}
