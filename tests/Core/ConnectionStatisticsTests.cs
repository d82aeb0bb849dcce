/*
 * Connection statistics: the counts of sent requests and the average number of telegrams per
 * second that the statistics panel shows while the communication runs.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using lanleLor.Base;
using Xunit;

namespace Tests.Core
{
	public class ConnectionStatisticsTests
	{
		[Fact]
		public void SentRequestsAreCountedAndAveragedOverTheRunningTime()
		{
			var statistics = new ConnectionStatistics();
			var changed = new List<string>();
			statistics.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

			var clock = Stopwatch.StartNew();
			statistics.IsCommunicationRunning = true;
			statistics.SentReadRequests++;
			statistics.SentReadRequests++;
			statistics.SentWriteRequests++;
			Thread.Sleep(200);
			var average = double.Parse(statistics.AverageVelocity);
			var elapsed = clock.Elapsed.TotalSeconds;

			Assert.Equal(2, statistics.SentReadRequests);
			Assert.Equal(1, statistics.SentWriteRequests);
			Assert.Contains(nameof(ConnectionStatistics.AverageVelocity), changed);
			// Three requests count as six telegrams over the time the communication has run.
			Assert.InRange(average, 6 / elapsed - 0.01, 6 / 0.2 + 0.01);
		}

		[Fact]
		public void ResetStartsTheCountsAndTheAverageAnew()
		{
			var statistics = new ConnectionStatistics();
			statistics.IsCommunicationRunning = true;
			statistics.SentReadRequests++;
			statistics.SentWriteRequests++;
			var changed = new List<string>();
			statistics.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

			statistics.Reset();
			Thread.Sleep(50);

			Assert.Equal(0, statistics.SentReadRequests);
			Assert.Equal(0, statistics.SentWriteRequests);
			Assert.Equal(0, double.Parse(statistics.AverageVelocity));
			Assert.NotEmpty(changed);
		}
	}
}
