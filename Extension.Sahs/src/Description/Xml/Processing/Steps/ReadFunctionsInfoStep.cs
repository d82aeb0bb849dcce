/*
 * Enriches the description's functions with data from the external provider. Each function gets
 * the FunctionInfo whose Id matches its own, and each input and output gets the PairingInfo whose
 * Id matches its PairingId. Any exception in either lookup clears CanContinue and returns null.
 */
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
                // Pairing infos are materialized into a list once, so the provider sequence is
                // enumerated a single time for all functions.
                ReadPairingData(deviceDescription, _externalDataProvider.ProvidePairingInfos().ToList());

                return deviceDescription;
            } catch (System.Exception ex) {
              _exceptions.Add(new PipelineStepException(PipelineStepExceptionType.IncorrectFunctionsFileException, ex));
              CanContinue = false;
              return null;
            }

        }

        /// <summary>
        /// Function ids are matched against the provider data with FirstOrDefault, so with
        /// duplicate ids the first entry wins.
        /// </summary>
        private void ReadFunctionData(DeviceDescription deviceDescription, IEnumerable<Models.Info.FunctionInfo> functionsInfo) {
            foreach (var function in deviceDescription.Functions) {
                var functionInfo = functionsInfo.FirstOrDefault(x => x.Id == function.Id);

                // A missing function id is only recorded; CanContinue stays true, so the pipeline
                // goes on with FunctionInfo left unset.
                if (functionInfo != null)
                    function.FunctionInfo = functionInfo;
                else
                    _exceptions.Add(new PipelineStepException(PipelineStepExceptionType.IncorrectFunctionIdException));
            }
        }

    
        /// <summary>
        /// Gives each input and output of the functions its pairing info (handle, datapoint type).
        /// </summary>
        private void ReadPairingData(DeviceDescription deviceDescription, List<Models.Info.PairingInfo> pairingInfos) {
            foreach (var function in deviceDescription.Functions) {
                // Null input or output collections are treated as empty; an unmatched PairingId
                // sets PairingInfo to null without any record.
                foreach (var input in function.Inputs ?? new List<Input>())
                    input.PairingInfo = pairingInfos.FirstOrDefault(x => x.Id == input.PairingId);
                foreach (var output in function.Outputs ?? new List<Output>())
                    output.PairingInfo = pairingInfos.FirstOrDefault(x => x.Id == output.PairingId);
            }
        }
    }
}
