/*
 * One strategy per block kind, each building an IParsedBinaryBlock from a flexible file's data
 * triplets.
 */
using System.Collections.Generic;
using Extension.Elvotix.Communication.Parser.FlexibleFileFormat;

namespace Extension.Elvotix.Communication.Parser
{
    public interface IParsingFlexibleFileStrategy
    {
        IParsedBinaryBlock Parse(IEnumerable<DataTriplet> flexibleFileDataTriplets);
    }
}
