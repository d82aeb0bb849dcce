/*
 * Supplies the shared reference data: lists of function, channel, parameter and pairing info, plus
 * binary tag info. Each comes from its own method, and none of the methods takes arguments.
 */
using System.Collections.Generic;
using Extension.Elvotix.Description.Binary.Layout.BinaryTags.Models;
using Extension.Elvotix.Description.Models;

namespace Extension.Elvotix.Description.Utils
{
    public interface IExternalDataProvider
    {
        IEnumerable<Models.Info.FunctionInfo> ProvideFunctionInfos();

        BinaryTagsInfo ProvideBinaryTagInfo();

        IEnumerable<Models.Info.ChannelInfo> ProvideChannelInfos();

        IEnumerable<Models.Info.ParameterInfo> ProvideParameterInfos();

        IEnumerable<Models.Info.PairingInfo> ProvidePairingInfos();
    }
}
