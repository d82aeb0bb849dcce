/*
 * Extends the base extension in two ways: the DALI device description gets the device name after
 * initialisation, and the DALI-specific requests run after connecting, following the base class's
 * own.
 */
using System.Collections.Generic;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Talmevio.Communication;
using Extension.DALI.Communication;
using Extension.DALI.Model;



namespace lanleLor.Talmevio
{
    /// <summary>
    /// TALMEVIO-DALI extension base class.
    /// </summary>
    public abstract class DaliExtensionBase : TalmevioExtensionBase
    {
	    /// <summary>
	    /// Passes everything to TalmevioExtensionBase unchanged; this class adds no state.
	    /// </summary>
	    protected DaliExtensionBase(IBranding branding, ushort deviceType, byte numberOfChannels,
		    string simulatedDeviceResourceName)
		    : base(branding, deviceType, numberOfChannels, simulatedDeviceResourceName)
	    {
	    }

        /// <summary>
        /// Initialization of extension.
        /// </summary>
        /// <param name="lanleLorObjects">i-bus® Tool Objects context.</param>
        public override void Initialize(lanleLorContext lanleLorObjects)
        {
            base.Initialize(lanleLorObjects);
            // Must follow base.Initialize, so the name copied is the one DeviceInfo holds after
            // the base has run.
            DeviceDescription.DeviceName = base.DeviceInfo.DeviceName;
        }

        /// <summary>
        /// Gets the operation requests to be executed after connecting to the 
        /// bus.
        /// </summary>
        /// <returns>List of operation requests.</returns>
        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            // Copying the base requests first keeps them ahead of the DALI ones in the returned
            // order; the description-based requests are appended after them.
            var operationRequestsToBeExecutedAfterConnecting = new List<IOperationRequest>(base.GetOperationRequestsToBeExecutedAfterConnecting());
            operationRequestsToBeExecutedAfterConnecting.AddRange(PropertiesUtils.GetOperationRequestsToBeExecutedAfterConnecting(base.DeviceInfo, DeviceDescription));
            return operationRequestsToBeExecutedAfterConnecting;
        }

       
    }
}
