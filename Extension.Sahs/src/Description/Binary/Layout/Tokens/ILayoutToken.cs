/*
 * A binary token that also carries its tag kind and a numeric tag value.
 */
using Extension.Elvotix.Description.Binary.Iterator;

namespace Extension.Elvotix.Description.Binary.Layout.Tokens
{
    public interface ILayoutToken : IBinaryToken
    {
        TagType Type { get; }
        int TagValue { get; }
    }
}
