/*
 * Code-behind that only builds the layout declared in SvsView.xaml.
 */
using lanleLor.Base.ViewModels;
using lanleLor.Svs.ViewModels;

namespace lanleLor.Svs.Views
{
    /// <summary>
    /// Interaction logic for SvsView.xaml
    /// </summary>
    public partial class SvsView
    {

        #region Ctor

        public SvsView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
