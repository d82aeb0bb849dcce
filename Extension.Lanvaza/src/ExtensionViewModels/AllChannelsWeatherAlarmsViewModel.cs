/*
 * Exposes two commands that take an AlarmCode from the binding and schedule an alarm operation for
 * it, passing true to enable and false to disable. No channel is passed in, so each operation is
 * built from the alarm code alone and is scheduled at user priority.
 */
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Lanvaza.Interfaces;
using lanleLor.Lanvaza.Model;

namespace lanleLor.Lanvaza.ExtensionViewModels
{
    internal class AllChannelsWeatherAlarmsViewModel : ViewModelBase
    {
        public ICommand EnableAlarm { get; }
        public ICommand DisableAlarm { get; }

        internal AllChannelsWeatherAlarmsViewModel(ICommunicationController communicationController,
            IOperationCreator operationCreator)
        {
            EnableAlarm = new DelegateBasedCommand<AlarmCode>(ac =>
            {
                communicationController.Schedule(operationCreator.CreateAlarmOperation(ac, true), Priority.OperationCalledByUser, ExecutionMode.SingleExecutionFirst);
            });

            DisableAlarm = new DelegateBasedCommand<AlarmCode>(ac =>
            {
                communicationController.Schedule(operationCreator.CreateAlarmOperation(ac, false), Priority.OperationCalledByUser, ExecutionMode.SingleExecutionFirst);
            });
        }
    }
}
