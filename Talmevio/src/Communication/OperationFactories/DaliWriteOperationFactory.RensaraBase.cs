using Extension.DALI.Communication.Connection;
using Extension.DALI.Communication.OperationFactories;
using Rensara.Communication.Operations;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.UI.Interfaces;
using lanleLor.UI.Localization;
using lanleLor.UI.RibbonToolBox;
using lanleLor.UI.Warnings;
using lanleLor.Utils;

using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.Communication.OperationFactories
{
	/// <summary>
	/// This class implements common behavior for TALMEVIO command generation and response handling common to all required 
	/// operations. Concrete request and response handling are dealt through abstract methods overriding.
	/// </summary>
	public class DaliWriteOperationFactory : DaliWriteOperationFactoryBase
	{
		/// <summary>
		/// Creates an instance of DaliWriteOperationFactory.
		/// </summary>
		/// <param name="eventAggregator">Prism Event aggregator.</param>
		public DaliWriteOperationFactory(IEventAggregator eventAggregator) :
			base(eventAggregator, FormatterDataGenerator.WriteCommand.HexStringToBytes, SupportedRequests.WRITE_COMMAND)
	    {}
    }
}
