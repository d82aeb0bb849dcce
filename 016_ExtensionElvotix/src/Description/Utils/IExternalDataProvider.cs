using System.Collections.Generic;
using Extension.Elvotix.Description.Binary.Layout.BinaryTags.Models;
using Extension.Elvotix.Description.Models;

namespace Extension.Elvotix.Description.Utils
{
    public interface IExternalDataProvider
    {
        IEnumerable<FunctionInfo> ProvideFunctionInfos();

        BinaryTagsInfo ProvideBinaryTagInfo();
    }
}
