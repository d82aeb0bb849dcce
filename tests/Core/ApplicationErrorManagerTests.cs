/*
 * The application error manager: every reported error is announced, listed once, and makes the
 * error list visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using lanleLor.Base;
using Xunit;

namespace Tests.Core
{
	public class ApplicationErrorManagerTests
	{
		[WindowsPresentationFact]
		public void ReportedErrorsAreAnnouncedListedOnceAndShown()
		{
			// The manager exposes a Visibility, which is why this test needs the PresentationCore
			// check.
			var manager = new ApplicationErrorManager(new DispatcherService());
			var announced = new List<ApplicationError>();
			manager.ErrorReported += (sender, e) => announced.Add(e.ApplicationError);
			var failure = new InvalidOperationException("no factory");

			// The same source, message and exception instance are reported twice. Both reports
			// raise ErrorReported, so three events are counted, but the list keeps one entry
			// because the two errors are equal under the rule tested below.
			manager.ReportError(ApplicationErrorSource.PropertyHandling, "Failed to create operation", failure);
			manager.ReportError(ApplicationErrorSource.PropertyHandling, "Failed to create operation", failure);
			// A report with a null exception is accepted and listed.
			manager.ReportError(ApplicationErrorSource.Comms, "Received unknown response", null);

			Assert.Equal(3, announced.Count);
			// The list keeps the order in which the errors were first reported.
			Assert.Equal(new[] { ApplicationErrorSource.PropertyHandling, ApplicationErrorSource.Comms }, manager.ApplicationErrors.Select(e => e.Source));
			Assert.Same(failure, manager.ApplicationErrors.First().Exception);
			Assert.Equal(Visibility.Visible, manager.Visibility);
		}

		[Fact]
		public void ErrorsAreTheSameBySourceMessageAndExceptionAlone()
		{
			var failure = new InvalidOperationException();
			var error = new ApplicationError(ApplicationErrorSource.Comms, "frame", failure);

			// The extra int array given to this constructor plays no part in equality.
			Assert.Equal(error, new ApplicationError(ApplicationErrorSource.Comms, "frame", new[] { 0x81 }, failure));
			Assert.Equal(error.GetHashCode(), new ApplicationError(ApplicationErrorSource.Comms, "frame", failure).GetHashCode());
			Assert.NotEqual(error, new ApplicationError(ApplicationErrorSource.PropertyHandling, "frame", failure));
			// A second InvalidOperationException with the same type and default message still
			// makes the error unequal, so the exception counts as an instance and not by its type.
			Assert.NotEqual(error, new ApplicationError(ApplicationErrorSource.Comms, "frame", new InvalidOperationException()));
			Assert.NotEqual(error, new ApplicationError(ApplicationErrorSource.Comms, "other", failure));
		}
	}
}
