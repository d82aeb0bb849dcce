/*
 * Pipeline step that attaches external parameter metadata to each parameter in the description,
 * both top-level ones and those inside functions. It gathers every parameter kind into one list,
 * then matches each to a ParameterInfo by Id. Unmatched parameters are recorded as
 * IncorrectParameterIdException entries but do not stop the step. Any exception thrown while
 * fetching or matching is recorded as IncorrectParameterFileException, clears CanContinue and
 * yields null.
 */
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Description.Models.Info;
using Extension.Elvotix.Description.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Extension.Elvotix.Description.Xml.Processing.Steps
{
    public class ReadParametersInfoStep : PipelineStepBase
    {
        private readonly IExternalDataProvider _externalDataProvider;

        public ReadParametersInfoStep(IXmlFileStreamProvider xmlInfoProvider, IExternalDataProvider externalDataProvider)
          : base(xmlInfoProvider)
        {
            _externalDataProvider = externalDataProvider;
        }

        public override DeviceDescription Process(DeviceDescription deviceDescription)
        {
            // Set at the start of every run, so only a failure in this run can clear it.
            CanContinue = true;

            try
            {
                IEnumerable<ParameterInfo> parameterInfo = _externalDataProvider.ProvideParameterInfos();

                ReadParameterData(deviceDescription, parameterInfo);

                // The same instance is returned, mutated in place with the attached infos.
                return deviceDescription;
            }
            catch (Exception e)
            {
                // The error is collected in the inherited _exceptions list instead of being
                // rethrown. Callers see it only through CanContinue and the null result.
                _exceptions.Add(new PipelineStepException(PipelineStepExceptionType.IncorrectParameterFileException, e));
                CanContinue = false;
                return null;
            }
        }

        private void ReadParameterData(DeviceDescription deviceDescription, IEnumerable<ParameterInfo> parameterInfos)
        {
            List<IParameter> parameters = new List<IParameter>();

            // Top-level lists are optional: a missing Parameters block or a null list contributes
            // an empty list instead of throwing.
            parameters.AddRange(deviceDescription.Parameters?.ParameterEnumLongs ?? new List<ParameterEnumLong>());
            parameters.AddRange(deviceDescription.Parameters?.EnumParameters ?? new List<EnumParameter>());
            parameters.AddRange(deviceDescription.Parameters?.ParameterValueShorts ?? new List<ParameterValueShort>());
            parameters.AddRange(deviceDescription.Parameters?.ParameterEnumBytes ?? new List<ParameterEnumByte>());
            parameters.AddRange(deviceDescription.Parameters?.ParameterValueBytes ?? new List<ParameterValueByte>());
            parameters.AddRange(deviceDescription.Parameters?.ParameterValueLongs ?? new List<ParameterValueLong>());
            parameters.AddRange(deviceDescription.Parameters?.ParameterArrays ?? new List<ParameterArray>());

            //functions
            parameters.AddRange(deviceDescription.Functions.SelectMany(x => x.Parameters.ParameterEnumLongs));
            // Function-level lists have no null guard. A function with null Parameters or a null
            // list throws during this gathering, and Process then reports the whole step as
            // failed.
            parameters.AddRange(deviceDescription.Functions.SelectMany(x => x.Parameters.EnumParameters));
            parameters.AddRange(deviceDescription.Functions.SelectMany(x => x.Parameters.ParameterValueShorts));
            parameters.AddRange(deviceDescription.Functions.SelectMany(x => x.Parameters.ParameterEnumBytes));
            parameters.AddRange(deviceDescription.Functions.SelectMany(x => x.Parameters.ParameterValueBytes));
            parameters.AddRange(deviceDescription.Functions.SelectMany(x => x.Parameters.ParameterValueLongs));
            parameters.AddRange(deviceDescription.Functions.SelectMany(x => x.Parameters.ParameterArrays));

            // List order only decides the order in which missing ids are reported.
            foreach (IParameter parameter in parameters)
            {
                // Ids are matched by a linear search, so duplicate ids in the source resolve to
                // the first entry. For example, every parameter with Id "12" gets the first info
                // whose Id is "12".
                ParameterInfo info = parameterInfos.FirstOrDefault(x => x.Id == parameter.Id);
                if (info != null)
                {
                    parameter.ParameterInfo = info;
                }
                else
                {
                    // The entry has no inner exception, and ParameterInfo stays null. Handle
                    // lookups in DeviceDescriptionUtil would later throw on that parameter.
                    _exceptions.Add(new PipelineStepException(PipelineStepExceptionType.IncorrectParameterIdException));
                }
            }
        }
    }
}
