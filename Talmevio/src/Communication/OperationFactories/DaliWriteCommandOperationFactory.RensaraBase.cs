/*
 * Builds the write-command bus operation by pairing the check-before-sending command factory with
 * the WriteCommand data formatter; everything else comes from the base.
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
    public class DaliWriteCommandOperationFactory : CheckBeforeSending3TimesCommandOperationFactory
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
            // Delegates unchanged, so the bytes are whatever the base encodes with the
            // WriteCommand formatter; this factory differs from the read-command factory only in
            // the formatter it passes to the base.
            return base.Data(operationRequest, deviceContext);
        }

        /// <summary>
        /// Creates a new instance of DaliWriteCommandOperationFactory
        /// </summary>
        /// <param name="eventAggregator">Prism Event aggregator.</param>
        public DaliWriteCommandOperationFactory(IEventAggregator eventAggregator) :
			base(eventAggregator, lanleLor.Utils.FormatterDataGenerator.WriteCommand.DataFormatter)
        {
        }
    }
}
