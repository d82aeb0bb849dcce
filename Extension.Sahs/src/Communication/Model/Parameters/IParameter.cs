/*
 * Exposes a parameter's numeric index and its value, typed as object.
 */
namespace Extension.Elvotix.Communication.Model.Parameters
{
    public interface IParameter 
    {
        ushort Index { get; }
        object Value { get; }
    }

}
