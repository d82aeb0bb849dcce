/*
 * Reads a device description by running four steps in a fixed order over one DeviceDescription:
 * deserialization of the device file, dependency parsing, function and pairing lookup, then
 * ReadParametersInfoStep. Each step receives the previous step's result and returns the one that
 * is passed on. Step exceptions are gathered into Exceptions after every step, and a step that
 * reports it cannot continue stops the run with an ApplicationException.
 */
using Extension.Elvotix.Description.Models;
using System;
using System.Collections.Generic;
using Extension.Elvotix.Description.Utils;
using Extension.Elvotix.Description.Xml.Processing.Dependencies;

namespace Extension.Elvotix.Description.Xml.Processing {
    public class Pipeline : IPipeline {
        private IEnumerable<IPipelineStep> StepsElements;

        private readonly List<PipelineStepException> _pipelineStepExceptions = new List<PipelineStepException>();

        public IEnumerable<PipelineStepException> Exceptions {
            get { return _pipelineStepExceptions; }
        }

        private readonly IXmlFileStreamProvider _xmlInfoProvider;
        private readonly IOperatorFactory _operatorFactory;
        private readonly IOperandFactory _operandFactory;
        private readonly IExternalDataProvider _externalDataProvider;

        public Pipeline(IXmlFileStreamProvider xmlInfoProvider, IOperatorFactory operatorFactory, IOperandFactory operandFactory, IExternalDataProvider externalDataProvider) {
            _xmlInfoProvider = xmlInfoProvider;
            _operandFactory = operandFactory;
            _operatorFactory = operatorFactory;
            _externalDataProvider = externalDataProvider;
            Configure();
        }

        private void Configure() {
            StepsElements = PipelineSteps();
        }

        /// <summary>
        /// Order matters: the first step replaces the empty description with the deserialized one,
        /// and later steps look up Dependencies and Functions on it.
        /// </summary>
        private IEnumerable<IPipelineStep> PipelineSteps() {
            var elements = new List<IPipelineStep> {
                new Steps.ReadDeviceDescriptionFileStep(_xmlInfoProvider),
                new Steps.ReadDependenciesInfoStep(_xmlInfoProvider, _operatorFactory, _operandFactory),
                new Steps.ReadFunctionsInfoStep(_xmlInfoProvider, _externalDataProvider),
                new Steps.ReadParametersInfoStep(_xmlInfoProvider, _externalDataProvider),
            };

            return elements;
        }


        public DeviceDescription ReadDeviceDescription(string deviceFileName) {
            var deviceDescription = new DeviceDescription();

            // The provider is pointed at the device file before any step asks it for a stream.
            _xmlInfoProvider.SetDeviceName(deviceFileName);

            foreach (var step in StepsElements) {
                deviceDescription = step.Process(deviceDescription);

                if(step.StepExceptions != null)
                    _pipelineStepExceptions.AddRange(step.StepExceptions);

                if (!step.CanContinue) {
                    throw new ApplicationException("Step " + step.ToString() + " cannot be completed");
                }
            }

            return deviceDescription;
        }
    }

    public class PipelineStepException : Exception {
        public PipelineStepExceptionType Type { get; private set; }
        public Exception InternalException { get; private set; }

        /// <summary>
        /// The cause is kept in InternalException and is not passed to the base constructor, so
        /// Exception.InnerException stays null.
        /// </summary>
        public PipelineStepException(PipelineStepExceptionType type, Exception ex) {
            Type = type;
            InternalException = ex;
        }

        public PipelineStepException(PipelineStepExceptionType type) {
            Type = type;
        }
    }
}
