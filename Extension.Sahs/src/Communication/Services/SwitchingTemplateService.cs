/*
 * Provides the switching template of a device as a lazily built, cached model. Parameter read
 * operations for the switching template function are created through the base service. The first
 * call to GetSwitchingTemplateChannelParameters builds a SwitchingTemplate from whatever
 * ReadAllChannelParameters holds at that moment, ordered by batch. Later calls return the same
 * instance until Clear discards both the cached model and the collected reads.
 */
using Extension.Elvotix.Communication.Requests;
using Extension.Elvotix.Communication.Services;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Interfaces;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Model.Energy;
using Extension.Elvotix.Xml.Interfaces;

namespace Extension.Elvotix.Communication.Services
{
    public class SwitchingTemplateService : BaseService, ISwitchingTemplateService
    {
        #region Private Members

        /// <summary>
        /// Id of the switching template function, converted with HexUtils to the string form used
        /// to find the function in the device description.
        /// </summary>
        private const ushort SwitchingTemplateFunctionIndex = 0xE011;

        private SwitchingTemplate _switchingTemplate;

        #endregion

        #region Public Properties

        public ISahDependencyChecker DependencyChecker { get; set; }


        #endregion
        #region Constructor

        /// <summary>
        /// Creates a new instance of the <see cref="SwitchingTemplateService"/> class.
        /// </summary>
        public SwitchingTemplateService(ICommunicationController communicationController, ISession session, IOperationCreator operationCreator, IDeviceDescriptionProvider deviceDescriptionProvider, Extension.Elvotix.Communication.Services.Interfaces.IFramesService framesService)
            : base(communicationController, session, operationCreator, deviceDescriptionProvider, framesService)
        {
        }

        #endregion

        #region Public Members

        bool Extension.Elvotix.Communication.Services.Interfaces.IService.IsSimulatedDevice() => base.IsSimulatedDevice();

        public SwitchingTemplate GetSwitchingTemplateChannelParameters()
        {
            // Built only once; data added to ReadAllChannelParameters after the first call has no
            // effect until Clear runs.
            if (_switchingTemplate == null)
            {
                var allData = ReadAllChannelParameters
                    .OrderBy(x => x.BatchIndex)
                    .Select(x => x.Data)
                    .ToList();

                if (allData == null || !allData.Any())
                    throw new ArgumentNullException("There are no switching template parameters.");

                // First throws if the device description has no function with this id.
                var function = DeviceDescriptionProvider.DeviceDescription.Functions.First(x => x.Id == HexUtils.ConvertToHexString(SwitchingTemplateFunctionIndex));

                _switchingTemplate = new SwitchingTemplate(allData, function);
            }

            return _switchingTemplate;
        }

        public IEnumerable<IOperationRequest> GetAllSwitchingTemplateParametersOperation(ushort channelIndex)
        {
            // The switching template function id is passed to the base service, which builds the
            // read requests for this channel.
            return GetAllParametersOperations(channelIndex, HexUtils.ConvertToHexString(SwitchingTemplateFunctionIndex), FunctionType.SWITCHING_TEMPLATE);
        }


        #endregion

        #region Override Members

        public override void Clear()
        {
            // Both the cache and the collected reads are reset, so the next call rebuilds the
            // template from fresh data.
            _switchingTemplate = null;
            ReadAllChannelParameters.Clear();
        }

        #endregion
    }
}
