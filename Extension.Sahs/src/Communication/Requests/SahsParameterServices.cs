/*
 * Adds the Sahs-specific parameter services to the shared ParameterServices registry and answers
 * channel parameter requests by dispatching on a function handle. The constructor hands the
 * session and the background parameter reader to the base class and registers the eleven other
 * services with AddService. GetParametersForChannel turns the handle string into a FunctionHandle,
 * asks the base for the matching service by its interface, reads that service's parameter model
 * and returns its GetParameters() list.
 */
using System;
using System.Collections.Generic;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Communication.Model.Parameters;
using Extension.Elvotix.Communication.Requests;
using Extension.Elvotix.Communication.Services;
using Extension.Elvotix.Communication.Services.Interfaces;

namespace Extension.Elvotix.Communication.Requests {
	public class SahsParameterServices : ParameterServices, ISahParameterServices {
		/// <summary>
		/// The background reader is not registered through AddService like the others; it goes only
		/// to the base constructor.
		/// </summary>
		public SahsParameterServices(ISession session, ISwitchingService switchingService, IEnergyMeasurementService energyMeasurementService, ISecurityService securityService, IManualControlService manualControlService, 
		                             ISahDeviceService sahDeviceService, IShutterService shutterService, ISwitchingTemplateService switchingTemplateService, IShutterTemplateService shutterTemplateService, 
		                             IEnergyMeasurementTemplateService energyMeasurementTemplateService, IGroupMonitoringService groupMonitoringService, ISahLogicService sahLogicService,
		                             ISahBackgroundParameterReaderService backgroundParameterReaderService) : base(session, backgroundParameterReaderService) {
			AddService(switchingService);
			AddService(energyMeasurementService);
			AddService(securityService);
			AddService(manualControlService);
			AddService(sahDeviceService);
			AddService(shutterService);
			AddService(switchingTemplateService);
			AddService(shutterTemplateService);
			AddService(energyMeasurementTemplateService);
			AddService(groupMonitoringService);
			AddService(sahLogicService);
		}
		
		/// <summary>
		/// Enum.Parse is case-sensitive here and throws ArgumentException for a name that is not a
		/// FunctionHandle member. A numeric string such as "3" parses even when no member has that
		/// value, and such a value reaches the final throw.
		/// </summary>
		public override IEnumerable<IParameter> GetParametersForChannel(UInt16 channelIndex, string functionHandle) {
			var function = (FunctionHandle) Enum.Parse(typeof(FunctionHandle), functionHandle);			
			
			if (function == FunctionHandle.FID_DUMMY_AKTIV) {
				throw new NotImplementedException();
			}
			
			//Energy Meter Daten
			if (function == FunctionHandle.FID_ENERGY_MEASUREMENT){
				return GetService<IEnergyMeasurementService>().GetChannelEnergyMeasurementParameters(channelIndex).GetParameters();
			}
			
			// Template getters take no channel index, so channelIndex has no effect for template
			// handles.
			if (function == FunctionHandle.FID_ENERGY_MEASUREMENT_TEMPLATE){
				return GetService<IEnergyMeasurementTemplateService>().GetEnergyMeasurementTemplateChannelParameters().GetParameters();
			}

			if (function == FunctionHandle.FID_GROUP_MONITORING){
				return GetService<IGroupMonitoringService>().GetChannelGroupMonitoringParameters(channelIndex).GetParameters();
			}
			
			// Manual control, device and security parameters are read without channelIndex, so
			// every channel index gives the same result for these handles.
			if (function == FunctionHandle.FID_MANUAL_CONTROL){
				return GetService<IManualControlService>().GetManualControlParameters().GetParameters();
			}
			
			if (function == FunctionHandle.FID_SAHDEVICE){
				return GetService<ISahDeviceService>().GetSahDeviceParameters().GetParameters();
			}
			
			if (function == FunctionHandle.FID_SAHLOGIC){
				return GetService<ISahLogicService>().GetSahLogicParameters(channelIndex).GetParameters();
			}
			
			if (function == FunctionHandle.FID_SAHSECURITY){
				return GetService<ISecurityService>().GetSecurityParameters().GetParameters();
			}			
			
			if (function == FunctionHandle.FID_SAHSHUTTER_CHANNEL) {
				return GetService<IShutterService>().GetShutterChannelParameters(channelIndex).GetParameters();
			}
			
			if (function == FunctionHandle.FID_SAHSHUTTER_CHANNEL_TEMPLATE) {
				return GetService<IShutterTemplateService>().GetShutterTemplateChannelParameters().GetParameters();
			}
			
			if (function == FunctionHandle.FID_SAHSWITCH_CHANNEL) {
				return GetService<ISwitchingService>().GetSwitchingChannelParameters(channelIndex).GetParameters();
			}
			
			if (function == FunctionHandle.FID_SAHSWITCH_CHANNEL_TEMPLATE) {
				return GetService<ISwitchingTemplateService>().GetSwitchingTemplateChannelParameters().GetParameters();
			}
			
			// This is reached by any parsed handle that has no branch above.
			throw new NotImplementedException();
		}
	}
}
