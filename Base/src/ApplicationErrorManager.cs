/*
 * Collects reported errors in an observable list for display, raises ErrorReported for each report
 * and switches Visibility to Visible. Both ReportError overloads build an ApplicationError and
 * pass it to AddApplicationError. That method changes the collection through the dispatcher
 * service at Normal priority, so bound views see the change on the dispatcher's thread. Visibility
 * starts Hidden and this class only ever sets it to Visible.
 */
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Windows;

namespace lanleLor.Base
{
	public class ApplicationErrorManager : NotifyPropertyChanged, IApplicationErrorManager
	{
		private readonly ObservableCollection<ApplicationError> _applicationErrors = new ObservableCollection<ApplicationError>();

		private readonly IDispatcherService _dispatcherService;

		private Visibility _visibility = Visibility.Hidden;

		public IEnumerable<ApplicationError> ApplicationErrors
		{
			get { return _applicationErrors; }
		}

		public event EventHandler<ApplicationErrorManagerEventArgs> ErrorReported;

		public Visibility Visibility
		{
			get
			{
				return _visibility;
			}
			private set
			{
				_visibility = value;
				OnPropertyChanged("Visibility");
			}
		} 
				
		public ApplicationErrorManager(IDispatcherService dispatcherService)
		{
			_dispatcherService = dispatcherService;
		}
			
		public void ReportError(ApplicationErrorSource applicationErrorSource, string message, Exception ex = null)
		{
			AddApplicationError(new ApplicationError(applicationErrorSource, message, ex));
		}

		public void ReportError(ApplicationErrorSource applicationErrorSource, string message, object args, Exception ex = null)
		{
			AddApplicationError(new ApplicationError(applicationErrorSource, message, args, ex));
		}
	   
		private void AddApplicationError(ApplicationError applicationError)
		{
			_dispatcherService.Invoke(() =>
			{
				// An error equal to one already listed (same source, message and exception) is not
				// added again. The event still fires and visibility is still set for such
				// duplicates.
				if (_applicationErrors.Contains(applicationError) == false)
					_applicationErrors.Add(applicationError);
			}, DispatcherPriority.Normal);
			ErrorReported?.Invoke(this, new ApplicationErrorManagerEventArgs(applicationError));
			Visibility = Visibility.Visible;
		}
   }
}
