/*
 * Shows a cancellable view model in the busy overlay; null hides the overlay.
 */
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
	public class BusyIndicatorViewModelEvent : CompositePresentationEvent<ICancellableViewModel>
	{
	}
}
