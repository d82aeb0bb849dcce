/*
 * Empty tab header for the connection-types description; everything comes from the base.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Application.ViewModels
{
    public class ConnectionTypesDescriptionTabHeaderViewModel : TabHeaderViewModelBase
    {
        public ConnectionTypesDescriptionTabHeaderViewModel()
        {
        }
    }
}
