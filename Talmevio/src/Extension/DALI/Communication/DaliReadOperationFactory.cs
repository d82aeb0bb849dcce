/*
 * Defines a generic read operation that treats any response as received and accepts it only when
 * it carries at least four bytes.
 */
using System;
using System.Linq;
using Rensara.Communication.Operations;
using lanleLor.Utils;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.UI.Interfaces;
using lanleLor.UI.Localization;
using lanleLor.UI.Warnings;

using Microsoft.Practices.Prism.Events;

namespace Extension.DALI.Communication
{
	/// <summary>
	/// Generic operation factory for the TALMEVIO customized communication.
	/// </summary>
	public class DaliReadOperationFactory : OperationFactoryBase
	{
		/// <summary>
		/// Creates a new instance of DaliReadOperationFactory.
		/// </summary>
		/// <param name="eventAggregator">Event aggregator.</param>
		public DaliReadOperationFactory(IEventAggregator eventAggregator)
			:base(eventAggregator)
		{
            // Every response counts as the one awaited, so the length check is left to
            // HandleResult.
            ResponseReceivedCondition = (resp) => true;
		}

		/// <summary>
		/// Handles the result of a device interaction response: validity check, hex string generation and event firing.
		/// We expect at least 4 bytes in response
		/// </summary>
		/// <param name="response">The response of the device interaction</param>
		/// <returns>Whether the query must be terminated with a valid answer.</returns>
		public override bool HandleResult(IResponse response)
		{
			// The base's common handling runs before the length check, so it also happens for a
			// short response.
			HandleResultDefaultCommon(response);
			const uint expectedNumBytesReceived = 4;
			// Example: 3 received bytes is below 4, so an error detail is added, retries are
			// turned off and false is returned; 4 or more bytes return true.
			if (response.ReceivedBytes.Count < expectedNumBytesReceived)
			{
				AddErrorDetail(UILocalizationManager.ErrorHandler.Errors[(int)EnumErrorTag.SizeDataRcvMtBtRngELD]);				
                HasToBeRetried = false;
				return false;
			}
			return true;
		}
	}
}
