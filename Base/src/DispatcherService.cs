/*
 * IDispatcherService over the dispatcher of the thread that creates it (the UI thread, where the
 * program builds its services). Work invoked from that thread runs at once; from any other thread
 * it is handed to the dispatcher.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using lanleLor.Base.Interfaces;

namespace lanleLor.Base
{
	public class DispatcherService : IDispatcherService
	{
		private readonly Dispatcher _dispatcher;

		public DispatcherService() : this(Dispatcher.CurrentDispatcher)
		{
		}

		public DispatcherService(Dispatcher dispatcher)
		{
			_dispatcher = dispatcher;
		}

		public void Invoke(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
		{
			if (_dispatcher.CheckAccess())
			{
				action();
				return;
			}

			_dispatcher.Invoke(action, priority);
		}

		public Task InvokeAsync(Action action, DispatcherPriority priority)
		{
			return _dispatcher.InvokeAsync(action, priority).Task;
		}
	}
}
