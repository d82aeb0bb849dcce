using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Description.Utils;

namespace Extension.Elvotix.Description.Xml.Processing.Steps {
    public class ReadFunctionsInfoStep : PipelineStepBase {
        private readonly IExternalDataProvider _externalDataProvider;

        public ReadFunctionsInfoStep(IXmlFileStreamProvider xmlInfoProvider, IExternalDataProvider externalDataProvider) : base(xmlInfoProvider) { 
            _externalDataProvider = externalDataProvider;
        }

        public override DeviceDescription Process(DeviceDescription deviceDescription) {
            CanContinue = true;
            try {
                var functionsInfo = _externalDataProvider.ProvideFunctionInfos();
                ReadFunctionData(deviceDescription, functionsInfo);

                return deviceDescription;
            } catch (System.Exception ex) {
              _exceptions.Add(new PipelineStepException(PipelineStepExceptionType.IncorrectFunctionsFileException, ex));
              CanContinue = false;
              return null;
            }

        }

        private void ReadFunctionData(DeviceDescription deviceDescription, IEnumerable<FunctionInfo> functionsInfo) {
            foreach (var function in deviceDescription.Functions) {
                var functionInfo = functionsInfo.FirstOrDefault(x => x.Id == function.Id);

                if (functionInfo != null)
                    function.FunctionInfo = functionInfo;
                else
                    _exceptions.Add(new PipelineStepException(PipelineStepExceptionType.IncorrectFunctionIdException));
            }
        }

    }
}
