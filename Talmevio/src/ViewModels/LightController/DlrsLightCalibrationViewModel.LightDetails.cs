using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.ViewModels;
using Extension.DALI.ViewModels.LightController;
using lanleLor.Base.ApplicationModel;
using lanleLor.Base.Context;
using lanleLor.Base.Context.Events;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Dispatcher;
using lanleLor.Talmevio.Communication;
using lanleLor.UI.Localization;
using lanleLor.UI.RibbonToolBox;
using lanleLor.UI.Warnings;
using Microsoft.Practices.Prism.Commands;
using System.Threading;

namespace lanleLor.Talmevio.ViewModels.LightController
{
	/// <summary>
	/// DLR/A and DLR/S light calibration page.
	/// </summary>
	public class DlrsLightCalibrationViewModel : LightDetailsViewModel
	{
		/// <summary>
		/// A constructor of DlrsLightCalibrationViewModel. 
		/// </summary>
		/// <param name="monitor">DALI Monitor.</param>
		/// <param name="dataManager">LightDataManager.</param>
		/// <param name="ribbonGroup">RibbonGroup.Needed for intialize base class.</param>
		/// <param name="isInView">Gets or sets whether the view is shown.</param>
		public DlrsLightCalibrationViewModel(DaliReadMonitor monitor, IDaliItemsDataManager dataManager, SimpleRibbonGroupViewModel ribbonGroup, bool isInView = true)
			: base(monitor, dataManager, ribbonGroup, LocalizableStrings.Messages["PageNavigationPage"].ToString(), isInView)
		{ }
	}
}
