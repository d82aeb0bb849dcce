/*
 * Builds an EnergyMeasurementTemplate from raw channel parameter data and caches it. The data
 * comes from ReadAllChannelParameters, and the script comes from the device-description function
 * whose Id equals the hex form of EnergyMeasurementTemplateFunctionId.
 * GetAllEnergyMeasurementTemplateParametersOperation creates the read requests for template
 * channel 32. The getter needs ReadAllChannelParameters filled beforehand, otherwise it throws.
 * Clear drops both the cache and the raw data, so the next get rebuilds the template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Xml.Interfaces;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Requests;
using Extension.Elvotix.Communication.Services;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Interfaces;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;

namespace Extension.Elvotix.Communication.Services{
	public class EnergyMeasurementTemplateService : BaseService, IEnergyMeasurementTemplateService {
		private const ushort EnergyMeasurementTemplateFunctionId = 0xE018;
		private const ushort EnergyMeasurementTemplateChannelIndex = 32;

		public ISahDependencyChecker DependencyChecker { get; set; }

		private EnergyMeasurementTemplate _energyMeasurementTemplate;

		public EnergyMeasurementTemplateService(ICommunicationController communicationController, ISession session, IOperationCreator operationCreator, 
		                                        IDeviceDescriptionProvider deviceDescriptionProvider, IFramesService framesService) : base(communicationController, session, operationCreator, deviceDescriptionProvider, framesService) {
		}
		
		public EnergyMeasurementTemplate GetEnergyMeasurementTemplateChannelParameters() {
			// After the first build, the same instance is returned until Clear runs, even if
			// ReadAllChannelParameters changes in the meantime.
			if (_energyMeasurementTemplate == null) {
				var allBytes = ReadAllChannelParameters.Select(x => x.Data).ToList();
				if (allBytes == null || !allBytes.Any())
					throw new ArgumentNullException("There are no energy measurement template parameters.");
				// First throws InvalidOperationException when the device description has no
				// function with this hex Id.
				var script = DeviceDescriptionProvider.DeviceDescription.Functions.First(x => x.Id == HexUtils.ConvertToHexString(EnergyMeasurementTemplateFunctionId));
				_energyMeasurementTemplate = new EnergyMeasurementTemplate(allBytes, script);
			}
			return _energyMeasurementTemplate;
		}
		
		public IEnumerable<IOperationRequest> GetAllEnergyMeasurementTemplateParametersOperation(){
			return GetAllParametersOperations(EnergyMeasurementTemplateChannelIndex, 
				HexUtils.ConvertToHexString(EnergyMeasurementTemplateFunctionId), 1, 0);
		}
		
		/// <summary>
		/// Both are reset together, so a later get cannot rebuild the template from stale bytes.
		/// </summary>
		public override void Clear() {
			_energyMeasurementTemplate = null;
			ReadAllChannelParameters.Clear();
		}
		
		/// <summary>
		/// The explicit interface implementation forwards IService.IsSimulatedDevice to the base
		/// class.
		/// </summary>
		bool IService.IsSimulatedDevice() => base.IsSimulatedDevice();		
	}
}
