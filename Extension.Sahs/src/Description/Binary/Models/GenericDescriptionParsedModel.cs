/*
 * An IParsedModel implementation that carries no data; only its type distinguishes it.
 */
using Extension.Elvotix.Communication.Parser;

namespace Extension.Elvotix.Description.Binary.Models
{
    public class GenericDescriptionParsedModel : IParsedModel
    {
        public GenericDescriptionParsedModel()
        {
        }
    }
}
