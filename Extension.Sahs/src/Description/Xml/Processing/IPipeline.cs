/*
 * Reads a device description by file name and exposes step exceptions as a separate collection.
 */
using System.Collections.Generic;
using Extension.Elvotix.Description.Models;

namespace Extension.Elvotix.Description.Xml.Processing
{
    public interface IPipeline
    {
        DeviceDescription ReadDeviceDescription(string deviceFileName);

        IEnumerable<PipelineStepException> Exceptions { get; }
    }
}
