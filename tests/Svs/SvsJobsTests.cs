/*
 * The SV/S power supply's jobs below its extension class (which needs WPF for its texts): the
 * device tab as the extension's Load resolves it from the extension's module, its general data
 * refresh run by the program's communication controller against the power supply's simulated
 * device, the counters reset through the connection's write, and the status byte they rest on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Svs.Communication;
using lanleLor.Svs.Device;
using lanleLor.Svs.IoC;
using lanleLor.Svs.ViewModels;
using Tests.Lanvaza;
using Xunit;

namespace Tests.Svs
{
    public class SvsJobsTests
    {
        /// <summary>
        /// Starts the simulated SV/S device from the resource embedded in the Svs assembly; each
        /// test disposes it when its using block ends.
        /// </summary>
        private static SimulatedPlugin Connect()
        {
            return new SimulatedPlugin(typeof(SvsDevice).Assembly, "lanleLor.Svs.Simulation.Svs.sim", new DeviceInfo { DeviceName = "SV/S 30.640.5.1", DeviceType = 0xA084 });
        }

        /// <summary>
        /// Polls every 10 ms until the condition holds or SimulatedPlugin.Wait has passed. It then
        /// asserts the condition once more, so a timeout fails the test instead of going unnoticed.
        /// </summary>
        private static void WaitUntil(Func<bool> condition)
        {
            var deadline = DateTime.Now + SimulatedPlugin.Wait;
            while (!condition() && DateTime.Now < deadline)
                Thread.Sleep(10);
            Assert.True(condition());
        }

        [Fact]
        public void Loading_ShowsThe640sDeviceTabAndHelp_AndEnteringTheTabRefreshesItsGeneralData()
        {
            using (var supply = Connect())
            {
                var builder = new ContainerBuilder();
                builder.RegisterInstance(supply.Controller).As<ICommunicationController>();
                var help = new Help();
                builder.RegisterInstance(help).As<IHelpDisplayer>();
                // The module is built for Svs30640Device, so the extension page resolves the
                // device tab and the help page for the 640.
                builder.RegisterModule(new SvsModule<Svs30640Device>());
                var page = builder.Build().Resolve<SvsExtensionViewModel<Svs30640Device>>();
                var tab = Assert.IsType<SvsDeviceViewModel>(page.CurrentViewModel);
                Assert.EndsWith("SVSHelp_en-US-Device_640.html", help.Shown.LocalPath);

                // Entering the tab starts the general data refresh through the controller, and the
                // values arrive asynchronously, so the checks below wait for them.
                tab.OnEnter();

                // The expected texts are built with F2 in the current culture instead of being
                // written out, so the decimal separator matches on any machine.
                WaitUntil(() => tab.TotalCurrent == 0.42f.ToString("F2") + " A" && tab.NumberOfStartUps == "12");
                Assert.Equal(29.0f.ToString("F2") + " V DC", tab.BusVoltage);
                Assert.Equal(0.32f.ToString("F2") + " A", tab.BusCurrent);
                Assert.Equal(0.1f.ToString("F2") + " A", tab.AuxiliaryCurrentL2);
                Assert.Equal("100 h", tab.OperatingHours);
                Assert.Equal("2 h", tab.OperatingHoursSinceLastStartUp);
                // The status has its own wait because the arrival of the two values above does not
                // ensure that the status has been read.
                WaitUntil(() => tab.SupplyVoltage == Status.Active);
                Assert.Equal(Status.Ok, tab.Overload);
                Assert.Equal(Status.Ok, tab.TotalCurrentNominalCurrent);
            }
        }

        [Fact]
        public void The320_ReadsNoAuxiliaryOrTotalCurrent()
        {
            using (var supply = Connect())
            {
                // Only the 320's general data refresh is scheduled, and the plugin's executed log
                // shows which reads it runs.
                new Svs30320Device(supply.Controller).ScheduleGeneralDataRefresh();

                var executed = new System.Collections.Generic.List<string>();
                // Takes job names until none is left or five are held.
                for (string next; (next = supply.NextExecuted()) != null && executed.Count < 5;)
                    executed.Add(next);
                Assert.Equal(new[] { "Read.BusVoltage:Success", "Read.BusCurrent:Success", "Read.TimeVariables:Success", "Read.OperationVariables:Success", "Read.Status:Success" }, executed);
                // Since no further job arrives within 500 ms, the 320 queues no auxiliary or total
                // current read.
                Assert.False(supply.Executed.TryTake(out _, TimeSpan.FromMilliseconds(500)));
            }
        }

        [Fact]
        public void ResettingAllCounters_WritesZeroCountsOfEveryPairThroughTheConnection()
        {
            var write = new Dictionary<string, object>();
            var written = new List<string>();
            // The commands manager stores each value in the dictionary under a name and then runs
            // the command with that name, which the list records here.
            var commands = new SvsCommandsManager(write, new DelegateBasedCommand<string>(written.Add));

            commands.ResetAllCounters();

            Assert.Equal(new[] { "CounterValues12Write", "CounterValues34Write", "CounterValues56Write", "CounterValues78Write" }, written);
            // Each counter pair is written as a two-element uint array of zeros, and Assert.Equal
            // compares the arrays element by element.
            Assert.All(written, name => Assert.Equal(new uint[2], write[name]));
        }

        [Fact]
        public void StatusByte_ReportsSupplyVoltageOverloadAndNominalCurrent()
        {
            // 0x04 and 0x03 are complements in the low three bits, and each of the three flags
            // flips between the two values.
            var allWell = new DeviceStatus(0x04);
            Assert.False(allWell.SupplyVoltageError);
            Assert.False(allWell.Overload);
            Assert.True(allWell.TotalCurrentNominalCurrentIsOk);

            var allWrong = new DeviceStatus(0x03);
            Assert.True(allWrong.SupplyVoltageError);
            Assert.True(allWrong.Overload);
            Assert.False(allWrong.TotalCurrentNominalCurrentIsOk);
        }

        /// <summary>
        /// Serves both as the help displayer and as the culture provider for HelpUtils. It fixes
        /// the culture at en-US so the help file name is predictable, and it records the last URI
        /// it was asked to show.
        /// </summary>
        private sealed class Help : IHelpDisplayer, ICultureInformationProvider
        {
            public Uri Shown { get; private set; }

            public IHelpUtils HelpUtils => new lanleLor.Application.lanleLorObjects.HelpUtils(this);

            public void DisplayHelp(Uri helpUri) => Shown = helpUri;

            public CultureInfo GetCurrentCultureInfo() => new CultureInfo("en-US");
        }
    }
}
