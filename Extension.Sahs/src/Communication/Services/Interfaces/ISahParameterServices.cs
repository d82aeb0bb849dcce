/* The parameter services of the switch actuators (SAH/S, SA/S, SA/S Professional). */
namespace Extension.Elvotix.Communication.Services.Interfaces
{
    public interface ISahParameterServices : IParameterServices
    {
    }
}
