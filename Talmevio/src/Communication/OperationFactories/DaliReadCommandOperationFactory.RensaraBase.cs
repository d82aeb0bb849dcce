/*
 * Builds the read-command bus operation by pairing the check-before-sending command factory with
 * the ReadCommand data formatter; encoding and response handling come from the base.
 */
using Extension.DALI.Communication.Connection;
using Extension.DALI.Communication.OperationFactories;
using Rensara.Communication.Operations;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.UI.Interfaces;
using lanleLor.UI.Localization;
using lanleLor.UI.Warnings;
using lanleLor.Utils;
using Rensara.Communication;

using Microsoft.Practices.Prism.Events;
namespace lanleLor.Talmevio.Communication.OperationFactories
{
    /// <summary>
    /// Class for the data exchange with TALMEVIO through DALI.
    /// </summary>
    public class DaliReadCommandOperationFactory : CheckBeforeSending3TimesCommandOperationFactory
    {
        /// <summary>
        /// The request parameters are already validated on construction, so they will 
        /// not raise exceptions when encoded.
        /// </summary>
        /// <param name="operationRequest">The request</param>
        /// <param name="deviceContext">Not used.</param>
        /// <returns>Always valid data, encoded from request parameters</returns>
        public override byte[] Data(IOperationRequest operationRequest, IDeviceContext deviceContext)
        {
            // Passes the request straight to the base, so the bytes sent are whatever the base
            // builds with the ReadCommand formatter given in the constructor; changing that
            // formatter changes the encoding here.
            return base.Data(operationRequest, deviceContext);
        }

        /// <summary>
        /// Creates a new instance of DaliReadCommandOperationFactory
        /// </summary>
        /// <param name="eventAggregator">Prism Event aggregator.</param>
        public DaliReadCommandOperationFactory(IEventAggregator eventAggregator) :
			base( eventAggregator, lanleLor.Utils.FormatterDataGenerator.ReadCommand.DataFormatter)
        {
        }
    }
}
