/*
 * View-model counters for communication traffic, plus a request rate measured over a window that
 * restarts every 20 seconds. Each set of SentReadRequests or SentWriteRequests adds one to a
 * private request tally under a lock and raises notifications for itself and AverageVelocity. The
 * AverageVelocity getter computes the rate from that tally and a stopwatch. The stopwatch runs
 * while IsCommunicationRunning is true, and Reset zeroes the counters and restarts the window.
 */
using lanleLor.Base.ViewModels;
using System.Diagnostics;

namespace lanleLor.Base
{
	public class ConnectionStatistics : ViewModelBase
	{
		const int TimeInterval = 20;

		int _sentReadRequests;

		int _sentWriteRequests;

		int _awaitingManualReadRequests;

		int _awaitingWriteRequests;

		bool _isCommunicationRunning;

		int _numberOfRequests;

		int _numberOfAllOperations;

		int _numberOfExecutedOperations;

		double _oldValue;

		readonly Stopwatch _stopwatch = new Stopwatch();

		readonly object _lock = new object();

		public int NumberOfAllOperations
		{
			get { return this._numberOfAllOperations; }
			set
			{
				// An unchanged value raises no notification, unlike the other setters here.
				if (this._numberOfAllOperations == value)
					return;
				this._numberOfAllOperations = value;
				OnPropertyChanged(nameof(NumberOfAllOperations));
			}
		}

		public int NumberOfExecutedOperations
		{
			get { return _numberOfExecutedOperations; }
			set
			{
				_numberOfExecutedOperations = value;
				OnPropertyChanged(nameof(NumberOfExecutedOperations));
			}
		}

		public int SentReadRequests
		{
			get { return _sentReadRequests; }
			set
			{
				lock (_lock)
				{
					// The tally counts setter calls, not the assigned value, so setting the
					// property to 5 or to 0 each adds one.
					this._numberOfRequests++;
				}

				this._sentReadRequests = value;
				OnPropertyChanged(nameof(SentReadRequests));
				OnPropertyChanged(nameof(AverageVelocity));
			}
		}

		public int SentWriteRequests
		{
			get { return this._sentWriteRequests; }
			set
			{
				lock (_lock)
				{
					this._numberOfRequests++;
				}

				this._sentWriteRequests = value;
				OnPropertyChanged(nameof(SentWriteRequests));
				OnPropertyChanged(nameof(AverageVelocity));
			}
		}

		public int AwaitingManualReadRequests
		{
			get
			{
				return this._awaitingManualReadRequests;
			}
			set
			{
				this._awaitingManualReadRequests = value;
				OnPropertyChanged(nameof(AwaitingManualReadRequests));
			}
		}

		public int AwaitingWriteRequests
		{
			get
			{
				return this._awaitingWriteRequests;
			}
			set
			{
				this._awaitingWriteRequests = value;
				OnPropertyChanged(nameof(AwaitingWriteRequests));
			}
		}

		public string AverageVelocity
		{
			get
			{
				lock (_lock)
				{
					var time = this._stopwatch.Elapsed.TotalSeconds;

					// Once the window reaches 20 seconds, the tally and stopwatch restart and the
					// last computed rate is returned unchanged.
					if (time >= TimeInterval)
					{
						this._numberOfRequests = 0;
						_stopwatch.Restart();
						return this._oldValue.ToString("0.00");
					}

					// The rate is twice the tally per elapsed second: 30 requests after 12 seconds
					// gives 30*2/12 = 5.00.
					this._oldValue = ((this._numberOfRequests * 2) / time);
					return this._oldValue.ToString("0.00");
				}
			}
		}

		public bool IsCommunicationRunning
		{
			get { return this._isCommunicationRunning; }
			set
			{
				this._isCommunicationRunning = value;
				if (IsCommunicationRunning)
					this._stopwatch.Start();
				else
					this._stopwatch.Stop();
				OnPropertyChanged(nameof(IsCommunicationRunning));
			}
		}

		public void Reset()
		{
			lock (_lock)
			{
				this._numberOfRequests = 0;
				this._stopwatch.Restart();
			}
			this._sentReadRequests = 0;
			this._sentWriteRequests = 0;
			this._awaitingManualReadRequests = 0;
			this._awaitingWriteRequests = 0;
			// An empty property name tells WPF bindings that every property changed, which
			// refreshes all counters at once. NumberOfAllOperations and NumberOfExecutedOperations
			// are not zeroed here.
			OnPropertyChanged(string.Empty);
		}
	}
}
