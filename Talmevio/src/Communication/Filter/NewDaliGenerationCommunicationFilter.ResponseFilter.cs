/*
 * Filters incoming bus responses for the DALI communication. A response is accepted only when its
 * payload is addressed to a DALI, unknown, offline-programming or broadcast-channel module
 * reference, carries valid data and comes from the expected device type. FilterResponse and
 * IsAcceptableResponse apply the same three checks in the same order.
 */
using Extension.DALI.Communication;
using Extension.DALI.Communication.OperationFactories;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Services;
using Rensara.Communication.Model;
using lanleLor.Base.Context;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.UI.Interfaces;
using lanleLor.UI.Localization;
using lanleLor.UI.Warnings;
using Microsoft.Practices.Prism.Events;
using System;
using lanleLor.Talmevio.ViewModels.Dali;

namespace lanleLor.Talmevio.Communication.Filter
{
	/// <summary>
	/// Filter that accepts only DALI.
	/// </summary>
	public class NewDaliGenerationCommunicationFilter : SimpleCommunicationFilter, INewDaliGenerationCommunicationFilter
	{
		/// <summary>
		/// Accepts DALI, unknown and offline filters.
		/// </summary>
		/// <param name="response">Response to be filtered.</param>
		/// <param name="outgoingResponse">Request to be filtered.</param>
		/// <param name="deviceType">Type of the device.</param>
		/// <returns>True if the response is accepted.False otherwise.</returns>
		public override bool FilterResponse(IResponse response, IOutcomingResponse outgoingResponse, ushort deviceType)
		{
			// Short-circuits left to right: a failed destination check skips the data and
			// device-type checks; the outgoing request is not consulted.
			return FilterDestination(response) && FilterValidData(response) && FilterExpectedDeviceType(deviceType);
		}

		/// <summary>
		/// Checks if response is acceptable.
		/// </summary>
		/// <param name="response">The response.</param>
		/// <param name="deviceType">Device type.</param>
		/// <returns>True if the response is acceptable, false otherwise.</returns>
		public override bool IsAcceptableResponse(IResponse response, ushort deviceType)
		{
			// Same chain as FilterResponse, kept in step by hand; changing one without the other
			// makes the two entry points disagree.
			return FilterDestination(response) && FilterValidData(response) && FilterExpectedDeviceType(deviceType);
		}

		/// <summary>
		/// Accepts DALI responses.
		/// </summary>
		/// <param name="response">Response to be checked.</param>
		/// <returns>If the response is accepted.</returns>
		private new bool FilterDestination(IResponse response)
		{
			// TALMEVIO Responses are addressed to DALI, UNKNOWN or OFL.
			IResponsePayload responsePayload = response.Payload;
			// Declared with new, so calls from this class use this version, not the base's; a null
			// payload is rejected before any address is read, and the broadcast reference is
			// recomputed on every call.
			return responsePayload != null && (responsePayload.DestinationAddress == ModelGenerator.DaliModule || responsePayload.DestinationAddress == ModelGenerator.Unknown || responsePayload.DestinationAddress == ModelGenerator.OfflineProgramming || responsePayload.DestinationAddress == ChannelGenerator.GetBroadcastChannel().GetModuleReference());
		}
	}

}
