/*
 * Resets every ballast on the channel after a Yes/No confirmation. The work runs on a background
 * task: each address whose lamp status is not None is cleared, removed from all its groups locally
 * without sending group commands, and reset through CommandsManager. On new-generation gateways
 * the task then clears the communication controller, runs the full refresh and lowers the busy
 * indicator. On older gateways it sends update requests and lowers the indicator from an
 * ElementExecuted handler once the last request has run. For new-generation devices a
 * continuation lowers the indicator and shows the error of a failed task, and re-enables the DALI
 * page properties.
 */
namespace lanleLor.Talmevio.ViewModels.Dali.Buttons
{
    using AddressesAndGroups;
    using Base.Interfaces;
    using Base.Interfaces.Communication;
    using Communication;
    using Communication.Filter;
    using lanleLor.Communication.Operations;
    using Extension.DALI.Communication;
    using Extension.DALI.Interfaces;
    using Extension.DALI.Localization;
    using Microsoft.Practices.Prism.Events;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using Base;
    using System;
    using System.Collections.Generic;
    using Base.Events;

    public class ResetAllMembershipsViewModel : ClearButtonViewModelBase
    {
        private readonly ICommunicationController _communicationController;
        private readonly INewDaliGenerationCommunicationFilter _newDaliGenerationCommunicationFilter;
        /// <summary>
        /// Name of the last update request sent on the old-generation path; the handler uses it to
        /// detect the end of the batch, and null means any executed element ends it.
        /// </summary>
        private string _lastOperationToBeExecuted;

        public ResetAllMembershipsViewModel(DaliAddressesAndGroupsViewModel parent,
            IMessageBoxService messageBox,
            IEventAggregator eventAggregator,
            ISimulationMode simulationMode,
            DaliCommandsManager commandsManager,
            IPropertiesToBeRefreshedProvider propertiesToBeRefreshedProvider,
            ICommunicationController communicationController,
            INewDaliGenerationCommunicationFilter newDaliGenerationCommunicationFilter) : base(parent, messageBox, eventAggregator, simulationMode, commandsManager, propertiesToBeRefreshedProvider)
        {
            _communicationController = communicationController;
            _newDaliGenerationCommunicationFilter = newDaliGenerationCommunicationFilter;
            this.ToolTip = (string)LocalizableStrings.Messages["ResetAllBallasts"];
        }

        protected override void Clear()
        {
            if (WarnUser() != MessageBoxResult.Yes)
            {
                return;
            }
            var task = new Task(() =>
                  {
                      EventAggregator.GetEvent<BusyIndicatorEvent>().Publish(true);
                      // ToList takes a snapshot first, so changing LampStatus inside the loop does
                      // not alter the sequence being enumerated; addresses already at None are
                      // skipped and not reset.
                      Parent.Addresses.Where(i => i.LampStatus != LampStatus.None).ToList().ForEach(e =>
                      {
                          e.LampStatus = LampStatus.None;
                          this.Parent.RemoveAddressFromAllGroups(e, false);
                          CommandsManager.ResetBallast((byte)e.Id);
                      });

                      if (Parent.Description.IsDaliNewGeneration)
                      {
                          _communicationController.Clear();
                          var operationsToBeRefreshed = PropertiesToBeRefreshedProvider.GetAllToBeRefreshed(Parent.Channel);
                          _communicationController.ScheduleAndWAitUntilAllExecuted(operationsToBeRefreshed.Select(op => new OperationRequest(op)), Priority.Normal);
                          // This path returns early, so the ElementExecuted handler is never
                          // attached for new-generation devices.
                          EventAggregator.GetEvent<BusyIndicatorEvent>().Publish(false);
                          return;
                      }

                      var commands = new List<string>();
                      commands.AddRange(CommandsManager.RequestUpdateCommands(Parent.Description));
                      // Recorded before the handler is attached; if RequestUpdateCommands yields
                      // nothing, this stays null and the handler ends at the next executed element,
                      // whatever its name.
                      _lastOperationToBeExecuted = commands.LastOrDefault();
                      // The handler is attached before the update commands run, so the last one
                      // cannot finish without being seen.
                      _communicationController.PrioritizedExecutor.ElementExecuted += PrioritizedExecutorOnElementExecuted;
                      commands.ForEach(CommandsManager.Execute);
                  });
            task.ContinueWith(t =>
            {
                if (Parent.Description.IsDaliNewGeneration)
                {
                    if (t.IsFaulted)
                    {
                        EventAggregator.GetEvent<BusyIndicatorEvent>().Publish(false);
                        MessageBoxService.ShowError(t.Exception.GetBaseException().Message, (string)LocalizableStrings.Messages["ResetAllBallasts"]);
                    }
                    _newDaliGenerationCommunicationFilter.EnableDaliPageProperties(Parent.Channel);
                }
            });
            task.Start();
        }

        /// <summary>
        /// Detaches itself on a match, so on the old-generation path the busy indicator is lowered
        /// once per Clear call.
        /// </summary>
        private void PrioritizedExecutorOnElementExecuted(object sender, PrioritizedExecutorEventArgs<IOperationRequest> prioritizedExecutorEventArgs)
        {
            if (prioritizedExecutorEventArgs.Element.Name == _lastOperationToBeExecuted || _lastOperationToBeExecuted == null)
            {
                _communicationController.PrioritizedExecutor.ElementExecuted -= PrioritizedExecutorOnElementExecuted;
                EventAggregator.GetEvent<BusyIndicatorEvent>().Publish(false);
                _lastOperationToBeExecuted = null;
            }
        }

        private MessageBoxResult WarnUser()
        {
            var caption = LocalizableStrings.Messages["AllBallastsWillBeResetted"] + Environment.NewLine + LocalizableStrings.Messages["AreYouSure"];
            var title = (string)LocalizableStrings.Messages["ResetAllBallasts"];
            // No is the default button, so pressing Enter cancels.
            return MessageBoxService.Show(caption, title, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
        }
    }
}
