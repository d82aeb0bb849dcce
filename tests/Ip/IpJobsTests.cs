/*
 * The jobs of the IP devices tab through the services its module registers: the tab's registration,
 * the search (simulated IPR/S devices; a real search on this machine), the device actions, the
 * unicast groups, the simulated batch firmware update, the firmware update over XML-RPC of a device
 * on this machine and the traffic capture (no capture devices here). The tab's view model itself holds WPF types and is not loaded here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Autofac;
using Autofac.Core;
using lanleLor.Base.Interfaces;
using lanleLor.Ip.Communication;
using lanleLor.Ip.Devices;
using lanleLor.Ip.Devices.FirmwareUpdaters;
using lanleLor.Ip.Firmware.Firmwares;
using lanleLor.Ip.Firmware.Firmwares.BaseFirmwares;
using lanleLor.Ip.Interfaces;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.Types;
using lanleLor.Ip.Utils;
using lanleLor.Ip.ViewModels;
using Tests.Core;
using Xunit;

namespace Tests.Ip
{
    /// <summary>
    /// Belongs to the IpProgram collection, so these tests run one after another, since their
    /// searches bind the same ports of this machine.
    /// </summary>
    [Collection(IpProgram.Collection)]
    public class IpJobsTests
    {
        [WindowsPresentationFact]
        public void TheTabIsRegisteredAsConnectionTypeAndSupportedDevicesContainer()
        {
            // Unlike IpProgram, this registers every module of the Ip assembly, including the
            // tab's own module, which needs WPF types.
            var builder = new ContainerBuilder();
            builder.RegisterAssemblyModules(typeof(lanleLor.Ip.IoC.IpModule).Assembly);
            var container = builder.Build();

            foreach (var service in new[] { typeof(IConnectionTypeViewModel), typeof(ISupportedDevicesContainer) })
            {
                // Both services must resolve to one view model type, checked by full name so the
                // test holds no reference to that type.
                Assert.True(container.ComponentRegistry.TryGetRegistration(new TypedService(service), out var registration));
                Assert.Equal("lanleLor.Ip.ViewModels.IpDiscoveryViewModel", registration.Activator.LimitType.FullName);
            }
        }

        [Fact]
        public void SearchListsTheSimulatedDevices()
        {
            // Simulation switches on the simulated IPR/S discoverer, whose ten devices are
            // expected in a fixed order.
            var program = new IpProgram(simulation: true);
            var announced = new List<IIPDevice>();
            // Each device is announced through OnDeviceDiscovered as well as returned, and in the
            // same order.
            program.Discovery.OnDeviceDiscovered += (s, d) => announced.Add(d);

            var devices = program.Search();

            Assert.Equal(10, devices.Length);
            Assert.Equal(devices, announced);
            Assert.All(devices, d => Assert.Equal(DeviceType.Iprs311, d.DeviceType));
            Assert.Equal("192.168.1.2", devices[0].IPAddress.ToString());
            Assert.Equal("11.11.10", devices[9].IndividualAddress.ToString());
        }

        [Fact]
        public void RealSearchFindsNoDeviceOnThisMachine()
        {
            // With simulation off, the real discovery searches this machine; when no device
            // answers, the result is empty and discovery is no longer running once Search returns.
            var program = new IpProgram(simulation: false);

            Assert.Empty(program.Search());
            Assert.False(program.Discovery.DiscoveryIsRunning);
        }

        [Fact]
        public void RealSearchReadsTheAnswerOfAnMlcDeviceOnLoopback()
        {
            var program = new IpProgram(simulation: false);
            UdpClient responder;
            try
            {
                // The search is answered from a UDP socket bound to loopback port 1900.
                responder = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1900));
            }
            catch (SocketException)
            {
                return; // the discovery port is taken on this machine
            }
            using (responder)
            {
                // The five-second receive timeout ends the thread if no request comes, and the
                // swallowed SocketException lets the thread finish so Join below returns.
                responder.Client.ReceiveTimeout = 5000;
                string request = null;
                var answer = new Thread(() =>
                {
                    try
                    {
                        var sender = new IPEndPoint(IPAddress.Any, 0);
                        request = Encoding.ASCII.GetString(responder.Receive(ref sender));
                        // The reply gives the device kind on its second line, then key=value lines
                        // for name, MAC and firmware; the MAC is expected back with colons and
                        // upper-case hex.
                        var response = Encoding.ASCII.GetBytes("DISCOVERY_SEARCH_RESPONSE\r\nmlc\r\nname=Hall\r\nmac=00-11-22-33-44-5a\r\nfirmware=1.0.0\r\n");
                        responder.Send(response, response.Length, sender);
                    }
                    catch (SocketException)
                    {
                    }
                });
                answer.Start();

                // A device is returned only once the thread has sent its answer, so the request
                // has been captured by the time Join is called.
                var device = Assert.Single(program.Search());
                answer.Join();

                Assert.Equal("DISCOVERY_SEARCH_REQUEST\r\n\r\n", request);
                Assert.Equal(DeviceType.Mlc, device.DeviceType);
                Assert.Equal("Hall", device.DeviceName);
                Assert.Equal("00:11:22:33:44:5A", device.MAC.ToString());
                // The reply text carries no address, so the device's address is expected to be the
                // sender's, loopback.
                Assert.Equal(IPAddress.Loopback, device.IPAddress);
            }
        }

        [Fact]
        public void BlinkLedIsAcknowledgedBySimulatedDeviceAndRefusedWithoutCommunication()
        {
            var device = new IpProgram(simulation: true).Search()[0];
            // The row view model is created with null as its second argument, and blinking goes
            // through the simulated device, which acknowledges it.
            var row = new IpDeviceViewModelFactory().Create(device, null);

            Assert.True(row.BlinkLedOnDevice());
            // With no communication, the device returns false instead of throwing.
            Assert.False(new MlcDevice(new lanleLor.Ip.Communication.NullDeviceCommunication()).BlinkLedOnDevice());
        }

        [Fact]
        public void RestartIsAcknowledgedBySimulatedDevice()
        {
            var device = new IpProgram(simulation: true).Search()[0];
            var row = new IpDeviceViewModelFactory().Create(device, null);

            Assert.True(device.CanReset);
            Assert.True(row.ResetDevice());
        }

        [Fact]
        public void WebPageIsTheDevicesAddress()
        {
            var device = (IpDevice)new IpProgram(simulation: true).Search()[3];

            Assert.True(device.HasWebsite);
            Assert.Equal("http://192.168.1.5/", device.WebSiteUri.ToString());
        }

        [Fact]
        public void AssignUnicastAddressesCreatesAGroupAndFillsTheTables()
        {
            var program = new IpProgram(simulation: true);
            var devices = program.Search().Cast<IUnicastDevice>().Take(3).ToArray();

            var results = program.UnicastGroups.CreateUnicastGroup(devices, "Hall").ToArray();

            Assert.All(results, r => Assert.Equal(SetUnicastAddressesResult.Success, r.Item2));
            var group = Assert.Single(program.UnicastGroups.UnicastGroups);
            Assert.Equal(new[] { "192.168.1.2", "192.168.1.3", "192.168.1.4" }, group.IPAddresses);
            Assert.All(devices, d => Assert.Same(group, d.UnicastGroup));
            Assert.Equal(new[] { "192.168.1.3", "192.168.1.4", "192.168.1.30" }, devices[0].UnicastAddresses);
        }

        [Fact]
        public void ExtendUnicastGroupAddsTheNewDeviceToEveryTable()
        {
            var program = new IpProgram(simulation: true);
            var devices = program.Search().Cast<IUnicastDevice>().ToArray();
            program.UnicastGroups.CreateUnicastGroup(devices.Take(2), "Hall");
            var selection = new IIPDevice[] { devices[0], devices[5] };
            Assert.True(program.UnicastGroups.CheckIfCanUnicastGroupCanBeExtended(selection));

            program.UnicastGroups.ExtendUnicastGroup(selection);

            var group = Assert.Single(program.UnicastGroups.UnicastGroups);
            Assert.Contains("192.168.1.7", group.IPAddresses);
            // Extending updates the old members too: device 1's table gains .7, and the new
            // member's table gains the existing addresses.
            Assert.Contains("192.168.1.7", devices[1].UnicastAddresses);
            Assert.Same(group, devices[5].UnicastGroup);
            Assert.Contains("192.168.1.2", devices[5].UnicastAddresses);
        }

        [Fact]
        public void RemoveDevicesFromUnicastGroupClearsThemAndTheOthersTables()
        {
            var program = new IpProgram(simulation: true);
            var devices = program.Search().Cast<IUnicastDevice>().Take(3).ToArray();
            program.UnicastGroups.CreateUnicastGroup(devices, "Hall");

            // Removing one of three leaves a group of two, and the removed address leaves both the
            // remaining tables and the group.
            program.UnicastGroups.RemoveUnicastDevicesFromGroup(devices[2]);

            Assert.False(devices[2].IsInUnicastGroup);
            Assert.Empty(devices[2].UnicastAddresses);
            Assert.DoesNotContain("192.168.1.4", devices[0].UnicastAddresses);
            Assert.DoesNotContain("192.168.1.4", Assert.Single(program.UnicastGroups.UnicastGroups).IPAddresses);

            // Removing the last members removes the group itself.
            program.UnicastGroups.RemoveUnicastDevicesFromGroup(devices[0], devices[1]);

            Assert.Empty(program.UnicastGroups.UnicastGroups);
        }

        [Fact]
        public void BatchFirmwareUpdateOfSimulatedDeviceReportsItsStepsAndFinishes()
        {
            var program = new IpProgram(simulation: true);
            var device = (IUpdateableDevice)program.Search()[0];
            // A random 16-bit number keeps the temp file name from clashing between runs; the
            // content is 10000 zero bytes.
            var file = Path.Combine(Path.GetTempPath(), $"Iprs311_9.{Guid.NewGuid().GetHashCode() & 0xFFFF}.0.fwu");
            File.WriteAllBytes(file, new byte[10000]);
            try
            {
                var firmware = FileFirmware.FromFile(file);
                var updater = program.Container.Resolve<IBatchFirmwareUpdater>();
                var events = new List<FirmwareUpdateEventArgs>();
                // Events are collected under a lock in case the updater raises them off the test
                // thread.
                updater.FirmwareUpdateEvent += (s, e) => { lock (events) { events.Add(e); } };

                // Result blocks until the batch is done, and the returned map gives each device
                // its end state.
                var results = updater.UpdateAsync(new[] { Tuple.Create(device, (IFirmware)firmware) }).Result;

                Assert.Equal(FirmwareUpdaterState.Finished, results[device]);
                Assert.All(events, e => Assert.Same(device, e.Device));
                // Of the steps reported as succeeded, the first must be StartingUpdate and the
                // last RestartingIpCpu, with the IP CPU write among them.
                var succeeded = events.Where(e => e.Result == FirmwareUpdateActionResult.Succeeded).Select(e => e.Step).ToArray();
                Assert.Equal(FirmwareUpdateStep.StartingUpdate, succeeded.First());
                Assert.Contains(FirmwareUpdateStep.WritingIpCpuUpdate, succeeded);
                Assert.Equal(FirmwareUpdateStep.RestartingIpCpu, succeeded.Last());
            }
            finally
            {
                // The file is deleted even when an assert fails.
                File.Delete(file);
            }
        }

        /// <summary>
        /// The updater the batch update takes for a device that is not simulated, against a device
        /// on this machine.
        /// </summary>
        private static IFirmwareUpdater UpdateOverXmlRpc(LocalXmlRpcDevice device)
        {
            // Real mode, so the provider hands out the updater for a device that is not simulated.
            var program = new IpProgram(simulation: false);
            // The operations are sent to the local device's port, and the notification receiver's
            // HTTP host starts from a free port so it does not collide with one in use.
            program.Settings[Iprs3xxOperationsFactory.PortSetting] = device.Port.ToString();
            program.Settings[FirmwareUpdateNotificationReceiverHttpHostFactory.PortBaseSetting] = LocalXmlRpcDevice.FreePort().ToString();
            var updater = program.Container.Resolve<IFirmwareUpdaterProvider>().GetFirmwareUpdater(device.Device);
            var file = Path.Combine(Path.GetTempPath(), $"Iprs311_9.{Guid.NewGuid().GetHashCode() & 0xFFFF}.0.fwu");
            File.WriteAllBytes(file, new byte[5000]);
            try
            {
                // The callers read the state right after this returns, so Update has to have run
                // to its end by then.
                updater.Update(device.Device, FileFirmware.FromFile(file));
                return updater;
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void FirmwareUpdateOverXmlRpc_AnswersEveryNotificationOfTheDevice_AndFinishes()
        {
            using (var device = new LocalXmlRpcDevice())
            {
                var updater = UpdateOverXmlRpc(device);

                Assert.Equal(FirmwareUpdaterState.Finished, updater.FirmwareUpdaterState);
                // Each answer the updater gave to a device notification must contain the XML-RPC
                // integer 0.
                Assert.All(device.Notified.Result, answer => Assert.Contains("<i4>0</i4>", answer));
            }
        }

        [Fact]
        public void FirmwareUpdateOverXmlRpc_EndsWithTheFaultTheDeviceReturns()
        {
            // This device returns a fault with the given text, and the updater is expected to end
            // in Error with that text as its only message.
            using (var device = new LocalXmlRpcDevice("Update refused"))
            {
                var updater = UpdateOverXmlRpc(device);

                Assert.Equal(FirmwareUpdaterState.Error, updater.FirmwareUpdaterState);
                Assert.Equal("Update refused", Assert.Single(updater.Messages).Message);
            }
        }

        [Fact]
        public void TrafficLoggingFindsNoCaptureDeviceAndCapturesNothing()
        {
            // There are no capture devices here, yet logging still reports itself as available.
            var provider = new IpProgram(simulation: true).Container.Resolve<ITrafficLoggerProvider>();
            var logger = provider.GetTrafficLogger();

            Assert.True(provider.IsTrafficLoggingAvailable);
            Assert.Empty(logger.CapturingDevices);
            logger.EnableLogging = true;
            // Filtering, starting and stopping with no capture devices is expected to run through
            // and count zero packets.
            logger.SetSourceAndTargetFilters(new[] { IPAddress.Loopback });
            logger.Start(Path.Combine(Path.GetTempPath(), "ip-capture.pcap"));
            logger.Stop();
            Assert.Equal(0, logger.NumberOfCapturedPackets);
        }
    }
}
