/*
 * Categories for pipeline step exceptions, covering the device file, dependency objects, and the
 * function, channel and parameter files and their ids.
 */
namespace Extension.Elvotix.Description.Xml.Processing
{
    public enum PipelineStepExceptionType
    {
        SerializationDeviceFileException,
        InncorectDeviceFileException,
        ParseDependencyObjectException,
        IncorrectDependencyException,
        IncorrectFunctionsFileException,
        IncorrectFunctionFormatException,
        IncorrectFunctionIdException,
        IncorrectChannelFileException,
        IncorrectChannelIdException,
        IncorrectParameterFileException,
        IncorrectParameterIdException,
    }
}
