/*
 * Menu view model built from the fixed string "Revoke" and the caller's content.
 */
using lanleLor.Base.ViewModels;

namespace Extension.Elvotix.ViewModels
{
    public class RevokeMenu : MenuViewModel
    {
        public RevokeMenu(object content) : base("Revoke", content)
        {
            
        }
    }
}
