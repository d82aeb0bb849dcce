/*
 * Gives the energy measurement template model and its operation requests; unlike the per-channel
 * service, neither member takes a channel index.
 */
namespace Extension.Elvotix.Communication.Services.Interfaces
{
    using System.Collections.Generic;

    using Extension.Elvotix.Communication.Services.Interfaces;

    using Extension.Elvotix.Communication.Model;

    using lanleLor.Base.Interfaces.Communication;

    public interface IEnergyMeasurementTemplateService : IService
    {
        EnergyMeasurementTemplate GetEnergyMeasurementTemplateChannelParameters();

        IEnumerable<IOperationRequest> GetAllEnergyMeasurementTemplateParametersOperation();
    }
}
