/*
 * Common base for pipeline steps: it gives each instance its own exception list, exposed read-only
 * as StepExceptions, and holds the shared XML stream provider.
 */
using System.Collections.Generic;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Description.Utils;

namespace Extension.Elvotix.Description.Xml.Processing.Steps {
    public abstract class PipelineStepBase : IPipelineStep {
        protected readonly IList<PipelineStepException> _exceptions;
        protected readonly IXmlFileStreamProvider _xmlInfoProvider;


        public abstract DeviceDescription Process(DeviceDescription deviceDescription);

        public PipelineStepBase (IXmlFileStreamProvider xmlInfoProvider) {
            _exceptions = new List<PipelineStepException>();
            _xmlInfoProvider = xmlInfoProvider;
        }

        public IEnumerable<PipelineStepException> StepExceptions {
            get {
                return _exceptions;
            }
        }

        /// <summary>
        /// Defaults to false until a step's Process sets it; Pipeline stops the run when it is
        /// false after a step.
        /// </summary>
        public bool CanContinue { get; protected set; }
    }
}
