using Extension.DALI.Services;
using Rensara.Communication;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Talmevio.Communication.Filter;
using lanleLor.Utils;
using System;
namespace lanleLor.Talmevio.Communication
{
    /// <summary>
    /// TALMEVIO Response dispatcher.
    /// </summary>
    public class DaliResponseDispatcher : ResponseDispatcher
    {
        /// <summary>
        /// Creates a new instance of DaliResponseDispatcher
        /// </summary>
        /// <param name="communicationFilters">Filter to apply. Null if no communication filters exist.</param>
        /// <param name="responseTimeHandler">Response time handler.</param>
        /// <param name="wrongResponseHandler">Wrong response handler.</param>
        public DaliResponseDispatcher(ICommunicationFilter communicationFilters, IResponseTimeHandler responseTimeHandler, IWrongResponseHandler wrongResponseHandler, IOutcomingResponseLogger responseLogger, Action<IResponse> notifyError)
			: base(communicationFilters, FormatterDataGenerator.DataFormatter, responseTimeHandler, wrongResponseHandler, responseLogger, notifyError)
        {
        }
    }
}
