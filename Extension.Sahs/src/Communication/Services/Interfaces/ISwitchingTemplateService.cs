/*
 * Gives the switching template model and its operation requests; only the request method takes a
 * channel index, and the model getter takes none.
 */
namespace Extension.Elvotix.Communication.Services.Interfaces
{
    using System.Collections.Generic;

    using Extension.Elvotix.Communication.Services.Interfaces;

    using Extension.Elvotix.Communication.Model;

    using lanleLor.Base.Interfaces.Communication;

    public interface ISwitchingTemplateService : IService
    {
        SwitchingTemplate GetSwitchingTemplateChannelParameters();

        IEnumerable<IOperationRequest> GetAllSwitchingTemplateParametersOperation(ushort channelIndex);
    }
}
