/*
 * Provides the shutter channel template on channel 29 in two ways: a cached ShutterTemplate model
 * built from gathered parameter data plus the matching function entry of the device description,
 * and the read operations that cover the channel's parameters. Clear drops the cached model and
 * the gathered parameters together, so they must be refilled before the next model request.
 */
using Extension.Elvotix.Communication;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication;
using Extension.Elvotix.Communication.Requests;
using Extension.Elvotix.Communication.Responses.Parameters;
using Extension.Elvotix.Communication.Services;
using Extension.Elvotix.Interfaces;
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Xml.Interfaces;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using System;
using System.Linq;
using Extension.Elvotix.Communication.Model.Handle;

namespace Extension.Elvotix.Communication.Services
{
    public class ShutterTemplateService : BaseService, IShutterTemplateService
    {
        /// <summary>
        /// Created on the first GetShutterTemplateChannelParameters call and reused until Clear.
        /// </summary>
        private ShutterTemplate _shutterTemplate;

        public ISahDependencyChecker DependencyChecker { get; set; }

        public ShutterTemplateService(ICommunicationController communicationController, ISession session, IOperationCreator operationCreator, IDeviceDescriptionProvider deviceDescriptionProvider, Extension.Elvotix.Communication.Services.Interfaces.IFramesService framesService) : base(communicationController, session, operationCreator, deviceDescriptionProvider, framesService)
        {
        }

        public ShutterTemplate GetShutterTemplateChannelParameters()
        {
            if(_shutterTemplate == null)
            {
                var parameters = ReadAllChannelParameters.Select(x => x.Data).ToList();
                // Select and ToList do not yield null, so only the empty case reaches the throw.
                // Nothing is cached then, so a later call retries.
                if (parameters == null || !parameters.Any())
                    throw new ArgumentNullException("There are no shutter template parameters.");

                // First throws if no function in the device description carries the template's hex
                // id.
                var function = DeviceDescriptionProvider.DeviceDescription.Functions.First(x => x.Id == HexUtils.ConvertToHexString(FunctionHandle.FID_SAHSHUTTER_CHANNEL_TEMPLATE));
                _shutterTemplate = new ShutterTemplate(parameters, function);
            }
            return _shutterTemplate;
        }

        public System.Collections.Generic.IEnumerable<IOperationRequest> GetAllShutterTemplateParametersOperation()
        {
            // Channel 29 is the only channel this service reads.
            return base.GetAllParametersOperations((ushort)29, HexUtils.ConvertToHexString(FunctionHandle.FID_SAHSHUTTER_CHANNEL_TEMPLATE), 2, 0);
        }

        public override void Clear()
        {
            _shutterTemplate = null;
            ReadAllChannelParameters.Clear();
        }

        /// <summary>
        /// Explicit IService implementation that returns the base class result.
        /// </summary>
        bool Extension.Elvotix.Communication.Services.Interfaces.IService.IsSimulatedDevice()
        {
            return base.IsSimulatedDevice();
        }
    }
}
