/*
 * Specialises TalmevioViewModel for the DALI light controllers by looking up the DLRS-specific device
 * description once, after the base constructor has run.
 */
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.ViewModels;
using lanleLor.Base.ApplicationModel;
using lanleLor.Base.ApplicationModel.ProtocolNavigation;
using lanleLor.Utils;
using Knx.Bus.Common.Configuration;
using Microsoft.Practices.Prism.Commands;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.ViewModels.Dali;
using lanleLor.UI.Interfaces;
using Extension.DALI.Services.Events;
using lanleLor.UI.Localization;
using lanleLor.UI.RibbonToolBox;
using lanleLor.UI.Warnings;
using lanleLor.Talmevio.ViewModels.Navigation;
using Extension.DALI.Services;

namespace lanleLor.Talmevio.ViewModels.LightController
{
	/// <summary>
	/// DLR/S and DLR/A device view model.
	/// </summary>
    public class DLRSViewModel: TalmevioViewModel
    {
        /// <summary>
        /// A separate field from the private field of the same name in TalmevioViewModel; it is set only
        /// in the constructor.
        /// </summary>
        private readonly DLRSLightDeviceDescription _deviceDescription;

        #region Constructors
        /// <summary>
        /// Creates an instance of DLRSViewModel.
        /// </summary>
        /// <param name="monitor">Dali Monitor.</param>
        /// <param name="dataManager">The data manager.</param>
        /// <param name="pageFactory">The page factory.</param>
        /// <param name="configurationManager">The configuration manager.</param>
        /// <param name="ribbonGroup">The ribbon group.</param>
        /// <param name="description">The light device description.</param>
        public DLRSViewModel(DaliReadMonitor monitor,
			IDaliItemsDataManager dataManager,
			IPageFactory pageFactory,
			IConfigurationProvider configurationManager,
			SimpleRibbonGroupViewModel ribbonGroup,
			LightDeviceDescription description)
            : base(monitor, dataManager, pageFactory, configurationManager, ribbonGroup, description)
        {
			// Runs after the base constructor, so it reads _descriptor as the base left it. The
			// name, application version and DALI flag together select the description, the lookup
			// runs once per instance, and the description parameter only goes to the base.
			_deviceDescription = DLRSLightDeviceDescription.FindDescription(_descriptor.DeviceName, _descriptor.ApplicationVersion,_descriptor.IsDali);
        }
        #endregion
    }
}
