/*
 * Looks up one parameter of type T by a handle, or lists all parameters as IParameter values.
 */
using System.Collections.Generic;
using Extension.Elvotix.Communication.Model.Parameters;

namespace Extension.Elvotix.Communication.Model
{
    public interface IParameterModelBase<T, THandle>
    {
        T GetParameter(THandle handle);
        IEnumerable<IParameter> GetParameters();
    }
}
