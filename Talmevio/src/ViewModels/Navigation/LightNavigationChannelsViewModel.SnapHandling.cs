/*
 * Handles navigation-mode mouse input for the light channels: hovering snaps the highlight to an
 * item, and a mouse command marks an item active and runs the snap handler's command. Both paths
 * go through the base class's snap-handler delegate and fall back to clearing the hover with nulls
 * when that delegate throws. The constructor hands the configuration provider, data manager,
 * monitor, command sender and commands manager to the base and keeps its own reference to the
 * sender.
 */
using Extension.DALI.Interfaces;
using Extension.DALI.Services;
using lanleLor.Base.Context;
using lanleLor.Base.Context.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Talmevio.Communication;
using lanleLor.UI.Interfaces;
using lanleLor.UI.Warnings;
using log4net;
using Microsoft.Practices.Prism.Events;
using System;

namespace lanleLor.Talmevio.ViewModels.Navigation
{
    /// <summary>
    /// Class that holds items for the navigation mode.
    /// </summary>
    public class LightNavigationChannelsViewModel : LightNavigationChannelsViewModelBase
    {
        /// <summary>
        /// Active channel.
        /// </summary>
        private INavigationItem _activeChannel;

        /// <summary>
        /// Command sender.
        /// </summary>
        private readonly ICommandSender _commandSender;

		/// <summary>
		/// Creates a new instance of the LightNavigationChannelsViewModel class.
		/// </summary>
		/// <param name="configurationManager">the configuration manager</param>
		/// <param name="dataManager">Datamanager of TALMEVIO.</param>
		/// <param name="monitor">Talmevio read monitor.</param>
		/// <param name="commandSender">TALMEVIO command sender.</param>
		public LightNavigationChannelsViewModel(IConfigurationProvider configurationManager, IDaliItemsDataManager dataManager, DaliReadMonitor monitor, ICommandSender commandSender, DaliCommandsManager commandsManager)
			: base(configurationManager, dataManager, monitor, commandSender, commandsManager)
		{
            // Kept here as well as passed to the base; the DALI properties are forced on right
            // after, so the page opens with them selected.
            _commandSender = commandSender;
			//Must be always enabled when in Navigation mode.
			DaliProperties.Selected = true;
		}

        /// <summary>
        /// Handles the "SnapToItem" command. This command enables the "Snap mode" (like in Autocad)
		/// and calls a static class to detect the box which is listening 
		/// the mouse moving.
        /// </summary>
        /// <param name="item">The currently hovered item.</param>
        /// <param name="dummySource">
        /// Imagine a child item which is completely contained
        /// inside a bigger box. In that case, the child box is shown around "cell", and furthermore around
        /// the bigger box. This command uses "some kind of event bubbling" resolution to fix the behaviors.
        /// In the example mentioned, the bigger box can not receive mouse events when the mouse is directly
        /// over the child box, but we need to "show active" the big box, thus we "change" the source
        /// as if the mouse was hovering the bigger box.
        /// </param>
        protected override void OnSnapToItemExecuted(INavigationItem item, INavigationItem dummySource)
        {
            try
            {
                // Any exception here is swallowed; if the fallback call in the handler also
                // throws, that exception leaves the method.
                _snapHandlersDelegate.NotifyHoverOverNavigationItem(item, dummySource);
            }
            catch (Exception)
            {
                // Don't notify any control that an item was hovered.
                _snapHandlersDelegate.NotifyHoverOverNavigationItem(null, null);
            }
        }


        /// <summary>
        /// Assigns the active channel of the current type as the currently selected, for editing purpouses.
		/// Calls the static class to launch the command handler on the active device
		/// which has launched the execute mouse command.
        /// </summary>
        /// <param name="arg">The configuration item which requested the activation</param>
        protected override void OnExecuteMouseCommandExecuted(INavigationItem arg)
        {

            try
            {
                // Set before the command runs, so the new item stays active even if the command
                // throws.
                _activeChannel = arg;
                // Runs the snap delegate's current mouse command; no item is passed, only the
                // state the delegate holds.
                _snapHandlersDelegate.ExecuteMouseCommand();
            }
            catch (Exception ex)
            {
                // Concatenating the exception calls its ToString, so the log gets its type,
                // message and stack trace; the hover is then cleared and nothing is rethrown.
                Log.Error(Resources.LightNavigationError + ex);

                // Don't notify any control that an item was hovered.
                _snapHandlersDelegate.NotifyHoverOverNavigationItem(null, null);
            }
        }
       
    }
}
