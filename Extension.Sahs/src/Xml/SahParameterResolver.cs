/*
 * Adapts the base parameter resolver to the Sah interfaces without adding logic. It hands the
 * request creator and Sah parameter services to the base class, so the Sah index evaluator can
 * receive it.
 */
using Extension.Elvotix.Communication.Requests;
using Extension.Elvotix.Communication.Services.Interfaces;

namespace Extension.Elvotix.Xml
{
    public class SahParameterResolver : Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator.ParameterResolver, Interfaces.ISahParameterResolver
    {
        public SahParameterResolver(IRequestCreator requestCreator, ISahParameterServices parameterService) : base(requestCreator, parameterService)
        {
        }
    }
}
