/*
 * Abstraction over reading a stream into a FlexibleFile, so the reader can be swapped.
 */
using System.IO;

namespace Extension.Elvotix.Communication.Parser.FlexibleFileFormat
{
    public interface IFlexibleFileFormatReader
    {
        FlexibleFile Read(Stream stream);
    }
}
