/*
 * Base for the extension's tabs: it holds the help displayer and the priority used to order the
 * tabs, and it receives the communication controller later through Initialize.
 */
using lanleLor.Base.ViewModels;
using lanleLor.GUI.Utils;
using lanleLor.Base.Interfaces;
using Extension.Lorvivia.Communication;

namespace Extension.Lorvivia.ViewModel
{
    public abstract class LorviviaExtensionTabViewModel : TabItemViewModelBase
    {
        /// <summary>
        /// Placeholder shown until a value has been received.
        /// </summary>
        protected const string DataNotAvailableString = "-";
        
        /// <summary>
        /// LorviviaExtensionViewModel sorts tabs ascending by this value, and the lowest one
        /// becomes the first, initially entered tab.
        /// </summary>
        protected internal int Priority { get; protected set; }
        protected ILorviviaCommunicationController LorviviaCommunicationController { get; private set; }
        protected IHelpDisplayer HelpDisplayer { get; }

        protected LorviviaExtensionTabViewModel(IHelpDisplayer helpDisplayer)
        {
           HelpDisplayer = helpDisplayer;
        }
    

        /// <summary>
        /// Must run before any use of LorviviaCommunicationController, which is null until then;
        /// LorviviaExtensionViewModel calls it in its constructor.
        /// </summary>
        protected internal void Initialize(ILorviviaCommunicationController lorviviaCommunicationController)
        {
            LorviviaCommunicationController = lorviviaCommunicationController;
        }
    }
}
