/*
 * Declares a starter that takes the event aggregator, the dispatcher, the connection and
 * communication controllers, and the operations to run once connected, and returns the extension's
 * initialization result.
 */
using System.Collections.Generic;
using lanleLor.Base.Interfaces.Communication;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Interfaces
{
	

	public interface IReadingProgressController
	{
		ExtensionInitializationResult Start(IEventAggregator eventAggregator,
			IDispatcherService dispatcherService, IConnectionController connectionController,
			ICommunicationController communicationController,
			IEnumerable<IOperationRequest> operationsToBeExecutedAfterEstablishingConnection,
			IExtension extension);
	}
}
