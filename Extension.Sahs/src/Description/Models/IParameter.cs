/*
 * Describes a description-side parameter; unlike the communication IParameter, Index here is a
 * string, beside Id and ParameterInfo.
 */
using Extension.Elvotix.Description.Models.Info;

namespace Extension.Elvotix.Description.Models
{
    public interface IParameter
    {
        string Index { get; set; }
        string Id { get; set; }
        ParameterInfo ParameterInfo { get; set; }
    }
}
