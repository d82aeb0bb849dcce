/*
 * Provides the navigation page view model for the light controllers, handing its monitor, data
 * manager, page factory, configuration provider, ribbon group and device description to
 * LayeredViewModel. It narrows the base Monitor to DaliReadMonitor. It creates its own DALI
 * request data from the monitor's response logger.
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
	/// General navigation page for LR/S and DLR/S.
	/// </summary>
    public class TalmevioViewModel : LayeredViewModel
    {
        /// <summary>
        /// Dali Read monitor.
        /// </summary>
        public new DaliReadMonitor Monitor
        {
            // Explicit cast: throws InvalidCastException if the base holds another monitor type;
            // null passes through.
            get { return (DaliReadMonitor ) base.Monitor; }
            // Only a DaliReadMonitor can be stored through this property, which keeps the getter's
            // cast valid.
            set { base.Monitor = value; }
        }

		/// <summary>
		/// Request data.
		/// </summary>
		public new RequestDataDali RequestData;

        /// <summary>
        /// DLR/S and ALR/A device description.
        /// </summary>
        private readonly DLRSLightDeviceDescription _deviceDescription;

        /// <summary>
        /// Gets the device description.
        /// </summary>
        public DLRSLightDeviceDescription DeviceDescription
        {
            get { return _deviceDescription; }
        }

        /// <summary>
        /// WrongDlrsResponseHandler.
        /// </summary>
        private readonly IWrongResponseHandler _wrongDlrsResponseHandler;

        /// <summary>
        /// Talmevio Read Monitor ViewModel
        /// </summary>
        private readonly DaliReadMonitor _monitor;

        /// <summary>
        /// Talmevio ViewModel
        /// </summary>
        private readonly TalmevioViewModel _talmevio;

        /// <summary>
		/// Creates an instance of TalmevioViewModel and initializes all the UI panels by means of methods declared in the 
		/// base class.
		/// </summary>
		/// <param name="monitor">TALMEVIO read monitor.</param>
		/// <param name="dataManager">The data manager.</param>
		/// <param name="pageFactory">The page factory.</param>
        /// <param name="configurationManager">The configuration manager.</param>
        public TalmevioViewModel(DaliReadMonitor monitor,
			IDaliItemsDataManager dataManager, 
			IPageFactory pageFactory,
			IConfigurationProvider configurationManager, 
			SimpleRibbonGroupViewModel ribbonGroup, 
			LightDeviceDescription description)
            : base(monitor, dataManager, pageFactory, configurationManager, ribbonGroup, description)
        {
            // Kept in this class as well as passed to the base, so the next line can read the
            // concrete logger.
            _monitor = monitor;
            _deviceDescription = description as DLRSLightDeviceDescription;
			// The as cast gives null when the logger is not an OutcomingResponseLogger, and
			// RequestDataDali then receives null; this field hides the base's RequestData, so base
			// code keeps seeing its own.
			RequestData = new RequestDataDali(_monitor.ResponseLogger as OutcomingResponseLogger);
        }

   }
}
