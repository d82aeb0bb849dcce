/*
 * Joins the simulated split-unit gateway and checks two paths after connecting. The first runs the
 * after-connect reads. It then pulls the two configuration dictionaries out of the extension's
 * private fields by reflection and feeds each entry to an overview view model, whose decoded names
 * and ranges are checked. The second makes the gateway's function property fail and builds the
 * communication controller by reflection, as the operation tab would. It then waits for the
 * disconnect event, after which the connection, the operation queue and the situation handler must
 * all be cleared. Each test disposes its gateway, which stops the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Extension.Lorvivia.Communication;
using Extension.Lorvivia.Extensions;
using Extension.Lorvivia.Interfaces;
using Extension.Lorvivia.Model;
using Extension.Lorvivia.Model.Services;
using Extension.Lorvivia.ViewModel;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Extensibility;
using Microsoft.Practices.Prism.Events;
using Xunit;

namespace Tests.Lorvivia
{
    public class LorviviaJobsTests
    {
        /// <summary>
        /// What the extension has read after connecting, as Load hands it to the view model.
        /// </summary>
        private static T ReadData<T>(IExtension extension, string field)
        {
            // GetField returns null when no non-public instance field has that name, so a renamed
            // field ends here in a NullReferenceException; a field of another type fails the cast.
            return (T)typeof(LorviviaExtension).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(extension);
        }

        [Fact]
        public void ConnectingToTheSimulatedGateway_ReadsItsDbValuesEtsSettingsAndNames_AndTheOverviewShowsThem()
        {
            using (var gateway = new SimulatedGateway())
            {
                // Assert.Single with a predicate passes only when exactly one loaded extension
                // reports this device type, and it returns that extension for the type check.
                Assert.IsType<LorviviaExtension>(Assert.Single(gateway.ExtensionsManager.LoadedExtensions, extension => extension.DeviceInfo.DeviceType == LorviviaExtension.DeviceType));
                Assert.Equal(MediationResult.Success, gateway.OpenConnectionStatus);
                Assert.IsType<LorviviaExtension>(gateway.Extension);

                Assert.Equal(ExecutionResult.Success, gateway.ReadAfterConnecting());

                // Load hands what was read to the view model, which passes it to each tab that
                // dispatches responses; the view model and the operation tab need WPF.
                var overview = new OverviewViewModel(new HelpHost());
                // The dictionary keys are enums cast to byte, the form in which HandleResponse
                // takes the command of a service.
                foreach (var db in ReadData<Dictionary<DbService, IEnumerable<byte>>>(gateway.Extension, "_deviceConfiguration"))
                    overview.HandleResponse(Service.DbService, (byte)db.Key, db.Value);
                foreach (var ets in ReadData<Dictionary<DeviceService, IEnumerable<byte>>>(gateway.Extension, "_etsConfiguration"))
                    overview.HandleResponse(Service.DeviceService, (byte)ets.Key, ets.Value);

                Assert.Equal("AIRWELL", overview.ManufacturerName);
                Assert.Equal("RC4", overview.RemoteName);
                Assert.Equal("18...36°C", overview.TemperatureRange);
                Assert.Equal("Automatic, Min=1, Med=3, Max=5", overview.FanModes);
                // The raw temperature-limit answer is checked as stored, beside the rendered range
                // above.
                Assert.Equal(new byte[] { 1, 16, 33 }, ReadData<Dictionary<DeviceService, IEnumerable<byte>>>(gateway.Extension, "_etsConfiguration")[DeviceService.GetTempLimit]);
            }
        }

        [Fact]
        public void WhenTheGatewayHasNoApplication_ItsFailedReadStopsTheCommunication_AndDisconnects()
        {
            using (var gateway = new SimulatedGateway())
            {
                // Reading first fills the extension's configuration, as a real connection would
                // before the tab opens.
                gateway.ReadAfterConnecting();
                // As Load does (Load needs WPF).
                gateway.Controller.CommunicationSituationHandler = (ICommunicationSituationHandler)gateway.Extension;
                var disconnected = new ManualResetEventSlim();
                // The subscription is made before the failure is set up, so a disconnect raised at
                // once is not missed.
                gateway.EventAggregator.GetEvent<DisconnectEvent>().Subscribe(e => disconnected.Set());
                // Without its application the gateway leaves its function property unanswered.
                gateway.Extension.SimulatedDevice.RegisterFunctionProperty("Obj7.Prop201", call => throw new TimeoutException());

                // What the operation tab (WPF) does when it is entered, with the controller its module registers.
                var type = typeof(ILorviviaCommunicationController).Assembly.GetType("Extension.Lorvivia.Communication.LorviviaCommunicationController");
                // CreateInstance picks the constructor that matches these four arguments: the
                // controller, the response dispatchers, a null third argument and the connection
                // controller.
                var lorviviaController = (ILorviviaCommunicationController)Activator.CreateInstance(type, gateway.Controller,
                    new IResponseDispatcher[] { new OverviewViewModel(new HelpHost()) }, null, gateway.ConnectionController);
                lorviviaController.EnableControlProperties();

                // The message box comes after, from the host's WPF service, which the tests have not.
                Assert.True(disconnected.Wait(TimeSpan.FromSeconds(10)));
                Assert.False(gateway.ConnectionController.IsConnected);
                Assert.Equal(0, gateway.Controller.PrioritizedExecutor.NumberOfAllOperations);
                Assert.Null(gateway.Controller.CommunicationSituationHandler);
            }
        }

        /// <summary>
        /// One object serves as both help displayer and help utils. DisplayHelp only records the
        /// last address, and both GetHelpSource overloads build a help: address from the resource
        /// name, ignoring the assembly.
        /// </summary>
        private sealed class HelpHost : IHelpDisplayer, IHelpUtils
        {
            public Uri Shown { get; private set; }

            public IHelpUtils HelpUtils => this;

            public void DisplayHelp(Uri helpUri) => Shown = helpUri;

            public Uri GetHelpSource(string resourceName) => new Uri("help:" + resourceName);

            public Uri GetHelpSource(string resourceName, Assembly assembly) => GetHelpSource(resourceName);
        }
    }
}
