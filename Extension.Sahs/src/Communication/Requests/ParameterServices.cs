/*
 * Groups the device parameter services behind one object: session calls go to ISession, background
 * reading to IBackgroundParameterReaderService, and a function handle name is mapped to the
 * service holding that function's parameters. The public constructor registers eleven services in
 * a fixed order, while the protected one starts empty so a subclass can register its own through
 * AddService. Lookups by interface go through GetService, which scans that list in registration
 * order, so registration must be done before any parameter request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Communication.Model.Parameters;
using Extension.Elvotix.Communication.Services.Interfaces;

namespace Extension.Elvotix.Communication.Requests
{
    public class ParameterServices : IParameterServices
    {
        private readonly ISession _session;

        /// <summary>
        /// Registration order decides which entry GetService returns when several services
        /// implement the same interface.
        /// </summary>
        private List<IService> _services;
        private readonly IBackgroundParameterReaderService _backgroundParameterReaderService;

        public ParameterServices(ISession session, ISwitchingService switchingService, IEnergyMeasurementService energyMeasurementService,
            ISecurityService securityService, IManualControlService manualControlService, ISahDeviceService sahDeviceService,
            IShutterService shutterService, ISwitchingTemplateService switchingTemplateService, IShutterTemplateService shutterTemplateService,
            IEnergyMeasurementTemplateService energyMeasurementTemplateService, IGroupMonitoringService groupMonitoringService, ISahLogicService sahLogicService,
            IBackgroundParameterReaderService backgroundParameterReaderService)
        {
            // The background reader service is not added to this list, so ClearServices and
            // GetService do not reach it through here.
            _services = new List<IService>();
            _services.Add(switchingService);
            _services.Add(energyMeasurementService);
            _services.Add(securityService);
            _services.Add(manualControlService);
            _services.Add(sahDeviceService);
            _services.Add(shutterService);
            _services.Add(switchingTemplateService);
            _services.Add(shutterTemplateService);
            _services.Add(energyMeasurementTemplateService);
            _services.Add(groupMonitoringService);
            _services.Add(sahLogicService);

            _session = session;
            _backgroundParameterReaderService = backgroundParameterReaderService;
        }

        public void ResetSession()
        {
            _session.Reset();
        }

        public void RevokeSession()
        {
            _session.Revoke();
        }

        public void StopSession()
        {
            _session.Stop();
        }

        public void StartBackgroundParametersReading()
        {
            // Hands this instance to the reader, giving it access to GetService and
            // GetParametersForChannel.
            _backgroundParameterReaderService.StartBackgroundParametersReading(this);
        }

        public void ForceBackgroundReadingForChannel(ushort channelIndex)
        {
            _backgroundParameterReaderService.ForceBackgroundReadingForChannel(channelIndex);
        }

        public void ClearServices()
        {
            // Calls Clear on each registered service in registration order; the session is left as
            // it is.
            foreach (var service in _services)
                service.Clear();
        }

        /// <summary>
        /// Leaves the list empty; a subclass must call AddService for each service it wants
        /// GetService and GetParametersForChannel to find.
        /// </summary>
        protected ParameterServices(ISession session, IBackgroundParameterReaderService backgroundParameterReaderService)
        {
            _services = new List<IService>();
            _session = session;
            _backgroundParameterReaderService = backgroundParameterReaderService;
        }

        protected void AddService(IService service)
        {
            _services.Add(service);
        }

        /// <summary>
        /// functionHandle is parsed case-sensitively as a FunctionHandle, and Enum.Parse throws
        /// ArgumentException for a name it cannot parse. Channel handles use channelIndex, while
        /// the template, manual control, SahDevice and security branches ignore it. For example
        /// "FID_SAHSWITCH_CHANNEL" with channel 2 returns the parameters from
        /// GetSwitchingChannelParameters(2).
        /// </summary>
        public virtual IEnumerable<IParameter> GetParametersForChannel(ushort channelIndex, string functionHandle)
        {
            var parsedFunctionHandle = (FunctionHandle) Enum.Parse(typeof(FunctionHandle), functionHandle);

            // The dummy handle is recognised but has no parameters, so it throws like any unmapped
            // handle.
            if (parsedFunctionHandle == FunctionHandle.FID_DUMMY_AKTIV)
            {
                throw new NotImplementedException();
            }

            if (parsedFunctionHandle == FunctionHandle.FID_ENERGY_MEASUREMENT)
            {
                return GetService<IEnergyMeasurementService>().GetChannelEnergyMeasurementParameters(channelIndex).GetParameters();
            }
            else if (parsedFunctionHandle == FunctionHandle.FID_ENERGY_MEASUREMENT_TEMPLATE)
            {
                return GetService<IEnergyMeasurementTemplateService>().GetEnergyMeasurementTemplateChannelParameters().GetParameters();
            }
            else if (parsedFunctionHandle == FunctionHandle.FID_GROUP_MONITORING)
            {
                return GetService<IGroupMonitoringService>().GetChannelGroupMonitoringParameters(channelIndex).GetParameters();
            }
            else if (parsedFunctionHandle == FunctionHandle.FID_MANUAL_CONTROL)
            {
                return GetService<IManualControlService>().GetManualControlParameters().GetParameters();
            }
            else if (parsedFunctionHandle == FunctionHandle.FID_SAHDEVICE)
            {
                return GetService<ISahDeviceService>().GetSahDeviceParameters().GetParameters();
            }
            else if (parsedFunctionHandle == FunctionHandle.FID_SAHLOGIC)
            {
                return GetService<ISahLogicService>().GetSahLogicParameters(channelIndex).GetParameters();
            }
            else if (parsedFunctionHandle == FunctionHandle.FID_SAHSECURITY)
            {
                return GetService<ISecurityService>().GetSecurityParameters().GetParameters();
            }
            else if (parsedFunctionHandle == FunctionHandle.FID_SAHSHUTTER_CHANNEL)
            {
                return GetService<IShutterService>().GetShutterChannelParameters(channelIndex).GetParameters();
            }
            else if (parsedFunctionHandle == FunctionHandle.FID_SAHSHUTTER_CHANNEL_TEMPLATE)
            {
                return GetService<IShutterTemplateService>().GetShutterTemplateChannelParameters().GetParameters();
            }
            else if (parsedFunctionHandle == FunctionHandle.FID_SAHSWITCH_CHANNEL)
            {
                return GetService<ISwitchingService>().GetSwitchingChannelParameters(channelIndex).GetParameters();
            }
            else if (parsedFunctionHandle == FunctionHandle.FID_SAHSWITCH_CHANNEL_TEMPLATE)
            {
                return GetService<ISwitchingTemplateService>().GetSwitchingTemplateChannelParameters().GetParameters();
            }

            // Any parsed handle without a branch above ends here.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the first registered service whose runtime type implements T; since
        /// GetInterfaces lists only interfaces, T must be an interface to match, and First throws
        /// InvalidOperationException when nothing matches.
        /// </summary>
        public T GetService<T>() where T : IService
        {
            return (T) _services.First(x => x.GetType().GetInterfaces().Contains(typeof(T)));
        }
    }
}
