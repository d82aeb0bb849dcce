/*
 * Keeps the scheduled elements and hands out the next one to execute: the most urgent first, in
 * scheduling order within one priority. One-time elements are handed out once; cyclical ones stay
 * and are handed out once in every cycle (those a filter leaves out excepted), and a new cycle
 * starts when the previous one is through. An element scheduled for immediate execution goes
 * before everything else. Thread safe; the events are raised outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.Base
{
	public class PrioritizedExecutor<T>
	{
		#region Fields

		private readonly object _lock = new object();
		private readonly List<PrioritizedExecutorEventArgs<T>> _immediate = new List<PrioritizedExecutorEventArgs<T>>();
		private readonly List<PrioritizedExecutorEventArgs<T>> _oneTime = new List<PrioritizedExecutorEventArgs<T>>();
		private readonly List<PrioritizedExecutorEventArgs<T>> _cyclical = new List<PrioritizedExecutorEventArgs<T>>();
		private readonly List<PrioritizedExecutorEventArgs<T>> _currentCycle = new List<PrioritizedExecutorEventArgs<T>>();
		private readonly List<PrioritizedExecutorEventArgs<T>> _filteredOut = new List<PrioritizedExecutorEventArgs<T>>();
		private int _numberOperationsExecutions;

		#endregion

		#region Events

		public event EventHandler<PrioritizedExecutorEventArgs<T>> ElementScheduled;

		public event EventHandler<PrioritizedExecutorEventArgs<T>> ElementExecuted;

		public event EventHandler AllElementsRemoved;

		/// <summary>
		/// Raised after every change of the scheduled elements (from any thread).
		/// </summary>
		public event EventHandler ElementsChanged;

		#endregion

		#region Properties

		public int NumberOfAllOperations
		{
			get { lock (_lock) return _immediate.Count + _oneTime.Count + _cyclical.Count; }
		}

		public int NumberOperationsExecutions
		{
			get { lock (_lock) return _numberOperationsExecutions; }
		}

		public bool HasCyclicalElements
		{
			get { lock (_lock) return _cyclical.Count > 0; }
		}

		#endregion

		#region Scheduling

		public void Schedule(T element, Priority priority, ExecutionMode executionMode)
		{
			Schedule(new[] { element }, priority, executionMode);
		}

		public void Schedule(IEnumerable<T> elements, Priority priority, ExecutionMode executionMode)
		{
			var scheduled = elements.Select(e => new PrioritizedExecutorEventArgs<T>(e, priority, executionMode)).ToList();
			lock (_lock)
			{
				foreach (var item in scheduled)
				{
					if (executionMode.IsCyclical())
						Insert(_cyclical, item);
					else
						Insert(_oneTime, item);
				}
			}
			foreach (var item in scheduled)
				ElementScheduled?.Invoke(this, item);
			ElementsChanged?.Invoke(this, EventArgs.Empty);
		}

		public void ScheduleFirst(T element)
		{
			var item = new PrioritizedExecutorEventArgs<T>(element, Priority.Highest, ExecutionMode.OneTime);
			lock (_lock)
			{
				_immediate.Add(item);
			}
			ElementScheduled?.Invoke(this, item);
			ElementsChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// After the elements of the same or higher priority, so equal priorities keep their order.
		/// </summary>
		private static void Insert(List<PrioritizedExecutorEventArgs<T>> list, PrioritizedExecutorEventArgs<T> item)
		{
			var index = list.FindIndex(e => e.Priority < item.Priority);
			list.Insert(index < 0 ? list.Count : index, item);
		}

		#endregion

		#region Execution

		/// <summary>
		/// Takes the next element to execute; false when nothing is scheduled.
		/// </summary>
		public bool TryGetNext(out PrioritizedExecutorEventArgs<T> next)
		{
			lock (_lock)
			{
				if (_immediate.Count > 0)
				{
					next = _immediate[0];
					_immediate.RemoveAt(0);
					return true;
				}
				var oneTime = _oneTime.FirstOrDefault();
				if (_currentCycle.Count == 0)
				{
					// Between two cycles the waiting one-time element goes first, whatever its
					// priority, so cyclical elements never starve a less urgent one.
					if (oneTime != null)
					{
						_oneTime.RemoveAt(0);
						next = oneTime;
						return true;
					}
					_currentCycle.AddRange(_cyclical.Except(_filteredOut));
				}

				var cyclical = _currentCycle.FirstOrDefault();
				if (oneTime != null && (cyclical == null || oneTime.Priority >= cyclical.Priority))
				{
					_oneTime.RemoveAt(0);
					next = oneTime;
					return true;
				}
				if (cyclical != null)
				{
					_currentCycle.RemoveAt(0);
					next = cyclical;
					return true;
				}
				next = null;
				return false;
			}
		}

		/// <summary>
		/// Leaves the cyclical elements that the filter does not return out of the cycles. Each
		/// filter is applied to all scheduled cyclical elements, so it may take back what an earlier
		/// one left out; elements scheduled later are not filtered. With restartCycle the cycle in
		/// progress is dropped, so the narrowed one starts at once.
		/// </summary>
		public void FilterCyclical(Func<IEnumerable<T>, IEnumerable<T>> filter, bool restartCycle)
		{
			lock (_lock)
			{
				var kept = new HashSet<T>(filter(_cyclical.Select(e => e.Element)));
				_filteredOut.Clear();
				_filteredOut.AddRange(_cyclical.Where(e => !kept.Contains(e.Element)));
				if (restartCycle)
					_currentCycle.Clear();
			}
			ElementsChanged?.Invoke(this, EventArgs.Empty);
		}

		public void ReportExecuted(PrioritizedExecutorEventArgs<T> executed)
		{
			lock (_lock)
			{
				_numberOperationsExecutions++;
			}
			ElementExecuted?.Invoke(this, executed);
		}

		public bool IsWaiting(Func<T, bool> predicate)
		{
			lock (_lock)
			{
				return _immediate.Concat(_oneTime).Any(e => predicate(e.Element));
			}
		}

		public int CountWaiting(Func<PrioritizedExecutorEventArgs<T>, bool> predicate)
		{
			lock (_lock)
			{
				return _immediate.Concat(_oneTime).Count(predicate);
			}
		}

		#endregion

		#region Removing

		public void RemoveAllWithSpecifiedOrSmallerPriority(Priority priority)
		{
			lock (_lock)
			{
				foreach (var list in new[] { _oneTime, _cyclical, _currentCycle, _filteredOut })
					list.RemoveAll(e => e.Priority <= priority);
			}
			ElementsChanged?.Invoke(this, EventArgs.Empty);
		}

		public void Clear()
		{
			lock (_lock)
			{
				_immediate.Clear();
				_oneTime.Clear();
				_cyclical.Clear();
				_currentCycle.Clear();
				_filteredOut.Clear();
				_numberOperationsExecutions = 0;
			}
			AllElementsRemoved?.Invoke(this, EventArgs.Empty);
			ElementsChanged?.Invoke(this, EventArgs.Empty);
		}

		#endregion
	}
}
