/*
 * A tab that lists the descriptions of the enabled connection types, ordered by their
 * PriorityOfDisplay attribute. The list stays empty until Initialize runs. Initialize first
 * initializes every connection type with the extensions manager passed to the constructor, then
 * adds the descriptions of those that are enabled at that point. Entering the tab shows the
 * matching help page.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using lanleLor.Base.ViewModels;
using lanleLor.Base.Interfaces;
using lanleLor.Base;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using lanleLor.Utils;

namespace lanleLor.Application.ViewModels.Connection
{
    /// <summary>
    /// Priority 0, the same attribute that Initialize uses to sort the connection types.
    /// </summary>
    [PriorityOfDisplay(0)]
    public class ConnectionTypesDescriptionViewModel : TabViewModelBase
    {
        private readonly IEnumerable<IConnectionTypeViewModel> _connectionTypeViewModels;
        private readonly IExtensionsManager _extensionsManager;
        private readonly IHelpDisplayer _helpDisplayer;

        public ObservableCollection<ViewModelBase> DescriptionViewModels { get; }

        public ConnectionTypesDescriptionViewModel(IEventAggregator eventAggregator, IExtensionsManager extensionsManager, HelpViewModel helpViewModel, IEnumerable<IConnectionTypeViewModel> connectionTypeViewModels, IHelpDisplayer helpDisplayer)
        {
            _extensionsManager = extensionsManager;
            _helpDisplayer = helpDisplayer;
            _connectionTypeViewModels = connectionTypeViewModels;
            DescriptionViewModels = new ObservableCollection<ViewModelBase>();

            TabHeader = new ConnectionTypesDescriptionTabHeaderViewModel();

            SetupTabActivity(eventAggregator);
        }

        /// <summary>
        /// Appends without clearing, so a second call adds every description again.
        /// </summary>
        public void Initialize(IExtensionsManager extensionsManager)
        {
            foreach(var connectionType in _connectionTypeViewModels)
            {
                connectionType.Initialize(_extensionsManager);
            }

            DescriptionViewModels.AddRange(
                from ctvm in _connectionTypeViewModels
                where ctvm.IsEnabled
                orderby ReflectionUtils.ExtractAttributeFromObject<PriorityOfDisplayAttribute>(ctvm).Priority
                select ctvm.DescriptionViewModel);
        }

        /// <summary>
        /// Exposes the tab itself as its description view model.
        /// </summary>
        public ViewModelBase DescriptionViewModel => this;

        public override void OnTabEnter()
        {
            SafeHelpDisplay(_helpDisplayer, "lanleLor.Application.Help.HelpConnectionsDescriptions_{0}.html", GetType().Assembly);
        }
    }
}
