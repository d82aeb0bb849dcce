/*
 * A mediation result with the text that explains it.
 */
namespace lanleLor.Base
{
    public class MediationResultWithDescription
    {
        public MediationResultWithDescription(MediationResult mediationResult, string description)
        {
            MediationResult = mediationResult;
            Description = description;
        }

        public MediationResult MediationResult { get; }
        public string Description { get; }
    }
}
