/*
 * Runs the light-calibration screen for this controller. Four commands send a named switch through
 * the inherited SwitchOn or SwitchOff command, then set the calibration flag and the toggle button
 * state. The start command follows the connection's write command through a CanExecuteChanged
 * subscription. The constructor adds that subscription and Unload removes it, so Unload must run
 * before the instance is dropped, or the connection's event keeps it alive.
 */
using System.Windows;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism.Events;
using lanleLor.Utils;

namespace lanleLor.Talmevio.ViewModels.LightController
{
  public class DlrsLightCalibrationViewModel : LightCalibrationViewModelBase
  {
    /// <summary>
    /// Autofac can inject this parameterless delegate so callers create instances with the
    /// constructor dependencies resolved.
    /// </summary>
    public delegate DlrsLightCalibrationViewModel Factory();

    #region Constructor
    public DlrsLightCalibrationViewModel(ICommunicationControllerService communicationControllerService,
                                         IConnectionController connectionController,
                                         IEventAggregator eventAggregator,
                                         ICommandUtils commandUtils,
                                         DataExtension dataExtension)
      : base(communicationControllerService,
             connectionController,
             eventAggregator,
             commandUtils,
             dataExtension)
    {
      CalibrationStatusVisibility = Visibility.Collapsed;

      EnableCalibration = new DelegateBasedCommand(EnableCalibrationLogic);
      DisableCalibration = new DelegateBasedCommand(DisableCalibrationLogic);
      ArtificialLight = new DelegateBasedCommand(ArtificialLightLogic);
      DayLight = new DelegateBasedCommand(DayLightLogic);

      ConnectionController.Write.CanExecuteChanged +=
        DlrsLightCalibrationViewModelCanExecuteChanged;
    }

    private void DlrsLightCalibrationViewModelCanExecuteChanged(object sender, System.EventArgs e)
    {
      // Start is allowed exactly when writing to the device is; this value is copied only when the
      // write command reports a change.
      ((DelegateBasedCommand)EnableCalibration).CanExecuteFlag =
        ConnectionController.Write.CanExecute(null);
    }

    #endregion

    #region EnableCalibration
    private void EnableCalibrationLogic()
    {
      SwitchOn.Execute("LightCalibration");
      LightCalibrationIsEnabled = true;
      // 1 marks the toggle as pressed; stopping and both light modes reset it to 0.
      IsEnableDisableCalibrationButtonChecked = 1;
    }
    #endregion

    #region DisableCalibration
    private void DisableCalibrationLogic()
    {
      SwitchOff.Execute("LightCalibration");
      LightCalibrationIsEnabled = false;
      IsEnableDisableCalibrationButtonChecked = 0;
    }
    #endregion

    #region ArtificialLight
    private void ArtificialLightLogic()
    {
      SwitchOn.Execute("ArtificialLight");
      // Selecting a light mode leaves calibration off in the screen state, the same as stopping
      // it.
      LightCalibrationIsEnabled = false;
      IsEnableDisableCalibrationButtonChecked = 0;
    }
    #endregion

    #region DayLight
    private void DayLightLogic()
    {
      SwitchOn.Execute("DayLight");
      LightCalibrationIsEnabled = false;
      IsEnableDisableCalibrationButtonChecked = 0;
    }
    #endregion

    public override void Unload()
    {
      // Detaching before the base cleanup keeps later write-state changes from reaching this
      // unloaded view model.
      ConnectionController.Write.CanExecuteChanged -=
        DlrsLightCalibrationViewModelCanExecuteChanged;

      base.Unload();
    }
  }
}
