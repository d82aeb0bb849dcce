/*
 * One row in the operation progress list: an operation name and its execution result, which can
 * change later and notifies the view.
 */
using System;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Base.ViewModels
{
    public class OperationExecutionStatusViewModel : NotifyPropertyChanged
    {
        private ExecutionResult _result;

        public ExecutionResult Result
        {
            get { return _result; }
            internal set
            {
                _result = value;
                OnPropertyChanged(nameof(Result));
            }
        }

        public string OperationName { get;  }

        public OperationExecutionStatusViewModel(string operationName, ExecutionResult result)
        {
            OperationName = operationName;
            Result = result;
        }

        /// <summary>
        /// Equality and the hash use only the name, so two rows for the same operation with
        /// different results are equal. Result is mutable but excluded, which keeps the hash
        /// stable.
        /// </summary>
        protected bool Equals(OperationExecutionStatusViewModel other)
        {
            return string.Equals(OperationName, other.OperationName);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so a subclass instance never equals a base
            // instance.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((OperationExecutionStatusViewModel) obj);
        }

        public override int GetHashCode()
        {
            return OperationName?.GetHashCode() ?? 0;
        }
    }
}
