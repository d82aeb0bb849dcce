/*
 * Queues read operations for SahLogic parameters, one entry per channel whose function Id in the
 * device description matches the hex form of SahLogicFunctionId. ExecuteOperations takes the
 * SahLogic service from the passed registry, parses each matching channel's index and stores that
 * channel's list of requests in AllOperationsToExecute under the index.
 */
using System;
using System.Linq;
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Services;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Interfaces;
using lanleLor.Base.Interfaces;

namespace Extension.Elvotix.Communication.Services {
	public class SahsBackgroundParameterReaderService : BackgroundParameterReaderService, ISahBackgroundParameterReaderService {
		private const ushort SahLogicFunctionId = 0xE004;

		private readonly IDeviceDescriptionProvider _deviceDescriptionProvider;
		private readonly ICommunicationController _communicationController;
		
		public SahsBackgroundParameterReaderService(IDeviceDescriptionProvider deviceDescriptionProvider, ICommunicationController communicationController) : base(communicationController) {
			_deviceDescriptionProvider = deviceDescriptionProvider;
			_communicationController = communicationController;
		}
		
		public override void ExecuteOperations(IParameterServices parameterServices){
			var sahLogicService = parameterServices.GetService<ISahLogicService>();
			var allSahLogicParameters = sahLogicService.GetAllNecessarySahLogicParameters();
			// The null-conditional skips channels that have no Function instead of throwing.
			var sahLogicChannels = _deviceDescriptionProvider.DeviceDescription.Channels.Where(x => x.Function?.Id == HexUtils.ConvertToHexString(SahLogicFunctionId));
			foreach (var channel in sahLogicChannels){
				// The index text is parsed as base 16, so "1A" gives 26. Text that is not hex
				// throws FormatException, and values above FFFF throw OverflowException.
				var channelIndex = Convert.ToUInt16(channel.Index,16);
				var sahLogicParameters = allSahLogicParameters.First(x => x.ChannelIndex == channelIndex);
				// ToList builds the request list now, so later changes in the service do not alter
				// what is queued.
				AllOperationsToExecute.Add(channelIndex,sahLogicService.GetAllSahLogicParametersOperation(channelIndex).ToList());
			}
		}
	}
}
