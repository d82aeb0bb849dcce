/*
 * Wraps one queued device operation for display. Its execution mode and operation name are fixed
 * at construction, while its priority and run count can change later and raise change
 * notifications through the base OnPropertyChanged. Equality and hashing use only the name, so two
 * entries for the same operation compare equal whatever their mode, priority or count, and
 * List.Contains or IndexOf treats them as one entry.
 */
namespace lanleLor.Application.ViewModels.MainWindow
{
    using System;
    using Base;
    using Base.Interfaces.Communication;
    using Base.ViewModels;

    public class OperationViewModel : NotifyPropertyChanged
    {
        public ExecutionMode OperationScheduleMode { get; }

        public string PropertyName { get; }

        private Priority _priority;

        public Priority Priority
        {
            get => _priority;
            set
            {
                _priority = value;
                OnPropertyChanged(nameof(Priority));
            }
        }

        private int _numberOfExecutions;

        /// <summary>
        /// Backed by _numberOfExecutions; the protected internal setter lets only this assembly or
        /// derived types update the count.
        /// </summary>
        public int NumberOfOperations
        {
            get => _numberOfExecutions;
            protected internal set
            {
                _numberOfExecutions = value;
                OnPropertyChanged(nameof(NumberOfOperations));
            }
        }

        /// <summary>
        /// The run count defaults to 0, and operation must not be null because its Name is read
        /// here.
        /// </summary>
        public OperationViewModel(ExecutionMode executionMode, IOperationRequest operation, Priority priority, int numberOfExecutions = 0)
        {
            OperationScheduleMode = executionMode;
            PropertyName = operation.Name;
            Priority = priority;
            NumberOfOperations = numberOfExecutions;
        }

        protected bool Equals(OperationViewModel other)
        {
            // string.Equals is ordinal and null-tolerant, so two entries whose names are both null
            // compare equal.
            return string.Equals(PropertyName, other.PropertyName);
        }

        #region Equality Members

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires an exact runtime type match, so a derived instance never equals a base
            // instance even when the names match.
            if (obj.GetType()
                != GetType())
            {
                return false;
            }

            return Equals((OperationViewModel)obj);
        }

        /// <summary>
        /// A null name hashes to 0, which stays consistent with Equals treating two null names as
        /// equal.
        /// </summary>
        public override int GetHashCode() => PropertyName?.GetHashCode() ?? 0;

        #endregion
    }
}
