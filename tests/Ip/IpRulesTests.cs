/*
 * The rules the IP devices jobs rest on: reading a device's update notification and update log,
 * how the notification-driven updater weighs a step's status, the unicast checks, the address
 * formats, and the sorting, filtering and display-mode switch of the devices list.
 */
using System.Linq;
using System.Net;
using lanleLor.Ip;
using lanleLor.Ip.Devices;
using lanleLor.Ip.Devices.FirmwareUpdaters;
using lanleLor.Ip.Interfaces;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.Types;
using lanleLor.Ip.Utils;
using lanleLor.Ip.ViewModels;
using lanleLor.Utils;
using Autofac;
using Xunit;

namespace Tests.Ip
{
    /// <summary>
    /// Classes in the same xUnit collection never run their tests in parallel with each other, so
    /// this class runs one test at a time alongside every other class that names
    /// IpProgram.Collection.
    /// </summary>
    [Collection(IpProgram.Collection)]
    public class IpRulesTests
    {
        /// <summary>
        /// Takes the place of the updater as the target of decoded notifications: it keeps the
        /// arguments of the latest call and answers with the status it was given, so the response
        /// can be checked against the request.
        /// </summary>
        private sealed class RecordingHandler : IUpdateNotificationHandler
        {
            public int[] Received { get; private set; }
            public string Description { get; private set; }

            public int SetUpdateProcess(int sessionId, int action, int step, int totalSteps, int timeout, int statusCode, string description)
            {
                // Each call replaces the previous record, and the array keeps the order of the
                // parameters in the XML-RPC request.
                Received = new[] { sessionId, action, step, totalSteps, timeout, statusCode };
                Description = description;
                // Echoing the status code back is what puts <i4>3</i4> into the response checked
                // below.
                return statusCode;
            }
        }

        [Fact]
        public void NotificationRequestIsDecodedAndAnsweredWithItsStatus()
        {
            var handler = new RecordingHandler();
            var service = new Iprs3NotificationReceiverService(handler);
            // Seven positional params, the second spelled with the <int> tag instead of <i4>;
            // XML-RPC treats both as the same 4-byte integer, so the decoder has to accept either
            // spelling.
            const string request = "<?xml version=\"1.0\"?><methodCall><methodName>SetUpdateProcess</methodName><params>" +
                "<param><value><i4>7</i4></value></param><param><value><int>21</int></value></param>" +
                "<param><value><i4>4</i4></value></param><param><value><i4>6</i4></value></param>" +
                "<param><value><i4>180</i4></value></param><param><value><i4>3</i4></value></param>" +
                "<param><value><string>Writing</string></value></param></params></methodCall>";

            var response = service.HandleRequest(request);

            Assert.Equal(new[] { 7, 21, 4, 6, 180, 3 }, handler.Received);
            Assert.Equal("Writing", handler.Description);
            Assert.Contains("<i4>3</i4>", response);
            // A method name other than SetUpdateProcess is answered with an XML-RPC fault rather
            // than being passed to the handler.
            Assert.Contains("<fault>", service.HandleRequest("<methodCall><methodName>Other</methodName></methodCall>"));
        }

        [Fact]
        public void UpdateLogSkipsItsHeaderAndReadsEachEntry()
        {
            // Three lines but only two entries: the first line holds a single bracketed field and
            // is skipped as the header, while each later line has seven tab-separated fields in
            // angle brackets.
            var log = new UpdateLog("<Thu_Jan__1_00_15_43_1970_>\r\n" +
                "<Thu_Jan__1_04_41_53_1970_>\t<1188647619>\t<0>\t<1>\t<6>\t<0>\t<Starting_update>\r\n" +
                "<Thu_Jan__1_04_58_10_1970_>\t<1188647619>\t<21>\t<4>\t<6>\t<5>\t<Writing_Ip-cpu_update_to_flash>");

            Assert.Equal(2, log.Entries.Count);
            var entry = log.Entries[1];
            // The first bracketed field of an entry is not checked here; the next five map in
            // order to session id, action, step, total steps and status code.
            Assert.Equal(new[] { 1188647619, 21, 4, 6, 5 }, new[] { entry.SessionId, entry.Action, entry.Step, entry.TotalSteps, entry.StatusCode });
            // Underscores in the logged description come back as spaces, and the hyphen is kept.
            Assert.Equal("Writing Ip-cpu update to flash", entry.Description);
        }

        [Fact]
        public void NotifiedUpdateDowngradesApplicationFailuresAndEndsOnOtherFailuresOrCancel()
        {
            var program = new IpProgram(simulation: false);
            // The provider is asked anew for each case, and the single-message assertions below
            // rely on each case's updater starting with no messages of its own.
            IFirmwareUpdater Updater() => program.Container.Resolve<IFirmwareUpdaterProvider>().GetFirmwareUpdater(null);

            // A status of 9 marks a failed step in the first three cases; a failure during
            // RestoreAps only gives a warning and keeps the updater out of the Error state.
            var restoreAps = Updater();
            ((IUpdateNotificationHandler)restoreAps).SetUpdateProcess(1, (int)FirmwareUpdateStep.RestoreAps, 2, 6, 0, 9, "restore");
            Assert.NotEqual(FirmwareUpdaterState.Error, restoreAps.FirmwareUpdaterState);
            Assert.Equal(MessageLevel.Warning, Assert.Single(restoreAps.Messages).MessageLevel);

            // The same failure during WritingIpCpuUpdate ends the update instead, with the Error
            // state and one error-level message.
            var writing = Updater();
            ((IUpdateNotificationHandler)writing).SetUpdateProcess(1, (int)FirmwareUpdateStep.WritingIpCpuUpdate, 4, 6, 0, 9, "write");
            Assert.Equal(FirmwareUpdaterState.Error, writing.FirmwareUpdaterState);
            Assert.Equal(MessageLevel.Error, Assert.Single(writing.Messages).MessageLevel);

            // A notification of the CancellingUpdate action, here also carrying status 9, leaves
            // the updater Cancelled rather than in Error.
            var cancelled = Updater();
            ((IUpdateNotificationHandler)cancelled).SetUpdateProcess(1, (int)FirmwareUpdateStep.CancellingUpdate, 4, 6, 0, 9, "cancel");
            Assert.Equal(FirmwareUpdaterState.Cancelled, cancelled.FirmwareUpdaterState);

            // Step 6 of 6 with status 0 is the last step succeeding, which finishes the update.
            var last = Updater();
            ((IUpdateNotificationHandler)last).SetUpdateProcess(1, (int)FirmwareUpdateStep.RestartingIpCpu, 6, 6, 0, 0, "done");
            Assert.Equal(FirmwareUpdaterState.Finished, last.FirmwareUpdaterState);
        }

        [Fact]
        public void UnicastChecksRejectSpacesAndRepeatedNamesAndWarnAboutGroupedDevices()
        {
            var program = new IpProgram(simulation: true);
            // The cast and the Skip/Take ranges below need at least five simulated devices, each
            // of them a unicast device.
            var devices = program.Search().Cast<IUnicastDevice>().ToArray();
            // Devices 0 and 1 form the group "Hall", which the following checks are made against.
            program.UnicastGroups.CreateUnicastGroup(devices.Take(2), "Hall");

            // A name containing a space yields exactly one whitespace error.
            Assert.IsType<WhitespacesAreForbiddenErrorMessage>(Assert.Single(program.UnicastGroups.CheckProposedUnicastGroupName(devices, "Main hall")));
            // Reusing the existing name "Hall" yields exactly one repeated-name error, while a new
            // name with no space yields none.
            Assert.IsType<RepeatedUnicastGroupNameErrorMessage>(Assert.Single(program.UnicastGroups.CheckProposedUnicastGroupName(devices, "Hall")));
            Assert.Empty(program.UnicastGroups.CheckProposedUnicastGroupName(devices, "Office"));
            // Devices 1 to 3 include device 1, already in "Hall"; the check reports one message,
            // and at warning level rather than as an error.
            Assert.Equal(MessageLevel.Warning, Assert.Single(program.UnicastGroups.CheckAllRules(devices.Skip(1).Take(3))).MessageLevel);
            // Devices 3 and 4, neither of them in "Hall", are reported as not able to extend a
            // unicast group.
            Assert.False(program.UnicastGroups.CheckIfCanUnicastGroupCanBeExtended(devices.Skip(3).Take(2)));
        }

        [Fact]
        public void AddressesAreCheckedAndSortedByValue()
        {
            // The area of a KNX individual address takes four bits (0 to 15), so an area of 16 is
            // refused with a FormatException.
            Assert.Throws<System.FormatException>(() => new IndividualAddress("16.0.1"));
            // A MAC address needs six groups; one with five is refused.
            Assert.Throws<System.FormatException>(() => new MACAddress("00:11:22:33:44"));
            // Addresses are ordered by numeric value, not by text: 1.1.9 sorts before 1.1.10,
            // although the string "1.1.9" comes after "1.1.10".
            Assert.True(new IndividualAddress("1.1.9").CompareTo(new IndividualAddress("1.1.10")) < 0);
            // IP address view models likewise compare by address value, so .9 sorts before .10.
            Assert.True(new IPAddressViewModel(IPAddress.Parse("192.168.1.9")).CompareTo(new IPAddressViewModel(IPAddress.Parse("192.168.1.10"))) < 0);
            // The port after the colon is dropped, leaving the bare IPv4 address.
            Assert.Equal(IPAddress.Parse("10.0.0.1"), "10.0.0.1:3671".ExtractIpAddress());
        }

        [Fact]
        public void ListShowsDevicesOfThePickedTypeMatchingTheTextAndSwitchesDisplayMode()
        {
            // The test relies on the simulation's device order: the fifth device found is one
            // whose shown text contains "1.6".
            var device = new IpProgram(simulation: true).Search()[4];
            var filter = new Filter { TextFilter = "1.6" };

            // With only a text filter set, a text match is enough for the device to be shown.
            Assert.True(filter.CheckIfDeviceShouldBeDisplayed(device));
            // Parsing the displayed type name under the given branding yields the enum value
            // checked next.
            filter.SelectedDeviceType = "QA/S 3.64.1.1".ParseDeviceType(lanleLor.Base.Interfaces.BrandingMode.DRAVEVIO);
            Assert.Equal(DeviceType.Qas364, filter.SelectedDeviceType);
            // The device still matches the text but is not of the picked type, so it is now
            // hidden.
            Assert.False(filter.CheckIfDeviceShouldBeDisplayed(device));
            // Toggle swaps between the two display modes, in either direction.
            Assert.Equal(IpDiscoveryDisplayMode.UnicastGroups, IpDiscoveryDisplayMode.DevicesList.Toggle());
            Assert.Equal(IpDiscoveryDisplayMode.DevicesList, IpDiscoveryDisplayMode.UnicastGroups.Toggle());
        }
    }
}
