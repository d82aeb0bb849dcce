using Extension.DALI.Model;
using Extension.DALI.ViewModels.LightController;
using Microsoft.Practices.Prism.Commands;
using Extension.DALI.Interfaces;
using lanleLor.Talmevio.Communication;
using lanleLor.UI.RibbonToolBox;
using lanleLor.Base.ApplicationModel;
using lanleLor.UI.Localization;
namespace lanleLor.Talmevio.ViewModels.LightController
{
	/// <summary>
	/// LR/S light calibration page.
	/// </summary>
    public class TalmevioLightCalibrationViewModel : LightDetailsViewModel
    {
        /// <summary>
        /// Creates an instance of TalmevioLightCalibrationViewModel and calls the base class constructor.
        /// </summary>
        /// <param name="monitor">DALI Monitor.</param>
        /// <param name="dataManager">LightDataManager.</param>
        /// <param name="ribbonGroup">RibbonGroup.required for initialize base class.</param>
		/// <param name="isInView">Gets or sets whether the view is shown.</param>
        public TalmevioLightCalibrationViewModel(DaliReadMonitor monitor, IDaliItemsDataManager dataManager, SimpleRibbonGroupViewModel ribbonGroup, bool isInView = true)
			: base(monitor, dataManager, ribbonGroup, LocalizableStrings.Messages["PageCalibration"].ToString(), isInView)
		{ }
	}
}
