/*
 * Concrete calibration screen model that adds no behaviour of its own; it only passes its
 * dependencies to the base class.
 */
using Microsoft.Practices.Prism.Events;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Utils;

namespace lanleLor.Talmevio.ViewModels.LightController
{
    public class TalmevioLightCalibrationViewModel : LightCalibrationViewModelBase
    {
        #region Constructor
        public TalmevioLightCalibrationViewModel(ICommunicationControllerService communicationControllerService,
            IConnectionController connectionController, IEventAggregator eventAggregator, 
            ICommandUtils commandUtils, DataExtension dataExtension)
            : base(
                communicationControllerService, connectionController, eventAggregator, commandUtils, dataExtension)
        {
            
        }
        #endregion

        #region Nested Types

        /// <summary>
        /// Parameterless factory delegate that Autofac can generate, creating instances with the
        /// constructor's dependencies resolved.
        /// </summary>
        public delegate TalmevioLightCalibrationViewModel Factory();

        #endregion
    }
}
