/*
 * Collects the errors reported by any part of the program and tells listeners about each one.
 */
using System;
using System.Collections.Generic;

namespace lanleLor.Base.Interfaces
{
    public interface IApplicationErrorManager
    {
        IEnumerable<ApplicationError> ApplicationErrors { get; }

        event EventHandler<ApplicationErrorManagerEventArgs> ErrorReported;

        void ReportError(ApplicationErrorSource applicationErrorSource, string message, Exception ex = null);

        void ReportError(ApplicationErrorSource applicationErrorSource, string message, object args, Exception ex = null);
    }
}
