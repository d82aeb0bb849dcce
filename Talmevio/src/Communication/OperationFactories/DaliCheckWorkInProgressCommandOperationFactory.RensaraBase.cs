/*
 * Builds the check-work-in-progress bus operation by giving the CheckWorkInProgress data formatter
 * to CommandOperationFactoryBase, not to the check-before-sending base used by the read and write
 * command factories. The container registers it alongside those factories as one more
 * IOperationFactory.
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
    public class DaliCheckWorkInProgressCommandOperationFactory : CommandOperationFactoryBase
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
            // Delegates unchanged, so the encoding depends only on the base and the
            // CheckWorkInProgress formatter; this override adds no behaviour of its own.
            return base.Data(operationRequest, deviceContext);
        }

        /// <summary>
        /// Creates a new instance of DaliCheckWorkInProgressCommandOperationFactory
        /// </summary>
        /// <param name="eventAggregator">Prism Event aggregator.</param>
        public DaliCheckWorkInProgressCommandOperationFactory(IEventAggregator eventAggregator) :
			base( eventAggregator, lanleLor.Utils.FormatterDataGenerator.CheckWorkInProgress.DataFormatter)
        {
        }
    }
}
