/*
 * Supplies the busy dialog's extra action: Update reruns the parent's Load, requesting fresh
 * status and result for the same ballast.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Talmevio.ViewModels.EmergencyLight
{
    public class DaliUpdateEmergencyTests : ViewModelBase
    {
        private readonly DaliEmergencyTestResultViewModel _parent;

        public DaliUpdateEmergencyTests(DaliEmergencyTestResultViewModel parent)
        {
            _parent = parent;
        }

        public void Update()
        {
            _parent.Load();
        }
    }
}
