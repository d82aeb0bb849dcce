/*
 * What opening a device connection gave: whether it is open, and if not, why.
 */
namespace lanleLor.Base
{
    public class OpenConnectionResult
    {
        public bool IsConnected { get; set; }
        public string ErrorMessage { get; set; }
        public MediationResult OpenConnectionRequesStatus { get; set; }
    }
}
