/*
 * The text of a firmware update step's result, from the step number and the status code the
 * device reported.
 */
namespace lanleLor.Ip.IPRS30.Types
{
    public static class UpdateStepsMetadata
    {
        public static string GetMessage(int step, int statusCode)
        {
            return statusCode == 0
                ? string.Format("Step {0} finished", step)
                : string.Format("Step {0} failed with status code {1}", step, statusCode);
        }
    }
}
