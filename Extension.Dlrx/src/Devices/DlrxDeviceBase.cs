/*
 * Common shape of a Dlrx device: a bus device that exposes a light-controller part and a DALI
 * part. Concrete subclasses create and assign both parts in their constructors through the
 * protected setters; nothing here checks that both are set.
 */
using Extension.DALI.Interfaces;
using Extension.Dlrx.Interfaces;
using Extension.LightDevices.Interfaces;
using lanleLor.Base;
using lanleLor.Base.Device;
using lanleLor.Base.Interfaces;

namespace Extension.Dlrx.Devices
{
    public abstract class DlrxDeviceBase : lanleLor.Base.Device.Device, IDlrxDevice
    {
        protected DlrxDeviceBase(ICommunicationController communicationController)
            : base(communicationController)
        {
        }

        #region Properties

        /// <summary>
        /// Gets the <see cref="ITalmevioDevice"/>.
        /// </summary>
        public ITalmevioDevice TalmevioDevice { get; protected set; }

        /// <summary>
        /// Gets the <see cref="DaliDevice"/>.
        /// </summary>
        public IDlrxDaliDevice DaliDevice { get; protected set; }

        #endregion
    }
}
