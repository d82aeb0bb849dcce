/*
 * One internal pipeline stage: it transforms a DeviceDescription, reports its own exceptions and
 * exposes a CanContinue flag.
 */
using System.Collections.Generic;
using Extension.Elvotix.Description.Models;

namespace Extension.Elvotix.Description.Xml.Processing
{
    internal interface IPipelineStep
    {
        bool CanContinue { get; }

        DeviceDescription Process(DeviceDescription deviceDescription);

        IEnumerable<PipelineStepException> StepExceptions { get; }
    }
}
