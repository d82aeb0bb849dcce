/*
 * Provides a write-operation factory that accepts every response as received and always ends the
 * exchange as successful, without retrying. It keeps the Prism event aggregator for subclasses. It
 * hands the hex converter and the closing-request value to
 * EmittingNewExternalOutcomingCommandOperationFactoryBase.
 */
using System;

using Extension.DALI.Model;
using lanleLor.UI.Infrastructure;
using lanleLor.UI.Interfaces;
using lanleLor.UI.Localization;
using lanleLor.UI.RibbonToolBox;
using lanleLor.UI.Warnings;
using Rensara.Communication;

using Microsoft.Practices.Prism.Events;
using DaliCommand = Extension.DALI.Services.DaliCommand;
using DataFormatter = lanleLor.Utils.DataFormatter;
using EnumErrorCode = lanleLor.UI.Localization.EnumErrorCode;
using CheckBeforeSending3TimesCommandOperationFactory = Extension.DALI.Communication.OperationFactories.CheckBeforeSending3TimesCommandOperationFactory;

namespace Extension.DALI.Communication.OperationFactories
{
    /// <summary>
    /// This class implements common behavior for TALMEVIO command generation and response handling common to all required 
    /// operations. Concrete request and response handling are dealt through abstract methods overriding.
    /// </summary>
    public class DaliWriteOperationFactoryBase : EmittingNewExternalOutcomingCommandOperationFactoryBase
	{
		/// <summary>
		/// Event Aggregator.
		/// </summary>
		protected IEventAggregator EventAggregator;

		/// <summary>
		/// Creates an instance of DaliWriteOperationFactoryBase.
		/// </summary>
		/// <param name="eventAggregator">Prism Event aggregator.</param>
		/// <param name="hexConverter">Converts objects to hex string.</param>
		/// <param name="closeSupportedRequests">Allows generation of closing command.</param>
		public DaliWriteOperationFactoryBase(IEventAggregator eventAggregator, Func<object, string> hexConverter, Enum closeSupportedRequests) : base(hexConverter, closeSupportedRequests)
		{
			// Protected and writable, so subclasses can read it; the base constructor never
			// receives it.
			EventAggregator = eventAggregator;
			// Any response satisfies the condition, so no response is ignored while waiting.
			ResponseReceivedCondition = (resp) => true;
		}

		
		/// <summary>
		/// Handles the result of a device interaction response: validity check, hex string generation and event firing.
		/// </summary>
		/// <param name="response">The response of the device interaction</param>
		/// <returns>Whether the query must be terminated with a valid answer.</returns>
		public override bool HandleResult(IResponse response)
		{
			// Common handling runs first, then the result is fixed; unlike
			// DaliReadOperationFactory, there is no byte-count check.
			HandleResultDefaultCommon(response);
		    // With retries turned off, even an empty response does not cause the request to be
		    // sent again.
		    HasToBeRetried = false;
            // Always true: the exchange ends as valid whatever the response holds.
            return true;
        }
	}
}
