/*
 * The shutter actuator's jobs below its extension class (which needs WPF): the commands its
 * control panels build, run by the program's communication controller against the actuator's
 * simulated device, and the description and simulation data the extension loads.
 */
using System.Linq;
using System.Reflection;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Lanvaza;
using lanleLor.Lanvaza.Communication;
using lanleLor.Lanvaza.ExtensionViewModels;
using lanleLor.Lanvaza.Model;
using lanleLor.Lanvaza.ViewModels;
using Xunit;

namespace Tests.Lanvaza
{
    public class LanvazaJobsTests
    {
        /// <summary>
        /// The plug-in's assembly, reached through one of its types; Connect loads the simulation
        /// data embedded in it.
        /// </summary>
        private static readonly Assembly Plugin = typeof(TriggerMode).Assembly;

        /// <summary>
        /// Loads a description embedded in the plug-in and sets it to four input and four output
        /// channels; the on-the-bus tests build their actuator from it as well.
        /// </summary>
        internal static DeviceInfo Description(string resource = "lanleLor.Lanvaza.LANVAZA.knxml")
        {
            var description = DeviceInfoExtension.LoadDeviceInfo(resource, typeof(TriggerMode));
            description.NumberOfInputChannels = 4;
            description.NumberOfOutputChannels = 4;
            return description;
        }

        private static SimulatedPlugin Connect()
        {
            // Each call deserializes a fresh simulated device and starts its own controller, so
            // tests share no device state; the using blocks stop the controller again.
            return new SimulatedPlugin(Plugin, "lanleLor.Lanvaza.LANVAZA.sim", Description());
        }

        /// <summary>
        /// The request the device got from the operation executed next: every command is written
        /// to property 201 of object 5.
        /// </summary>
        private static byte[] Written(SimulatedPlugin actuator)
        {
            // NextExecuted waits up to SimulatedPlugin.Wait and gives null if nothing has run by
            // then, which fails this check just as a result other than Success does.
            Assert.EndsWith(":Success", actuator.NextExecuted());
            // Reading back shows only the latest write, which is why each command is checked
            // before the next one is scheduled.
            return (byte[])actuator.Device.Read("Obj5.Prop201");
        }

        [Fact]
        public void MoveToHeightAndSlatPosition_WriteTheSelectedChannelsTargetToTheDevice()
        {
            using (var actuator = Connect())
            {
                var creator = new OperationCreator();

                actuator.Controller.Schedule(creator.CreateSetHeightOperation(1, 200), Priority.High, ExecutionMode.Asynchronous);
                // The second byte is the command's number plus 30 for channel 1, and the height of
                // 200 goes in the fourth byte.
                Assert.Equal(new byte[] { 0x0A, 13 + 30, 0, 200, 0, 0, 0 }, Written(actuator));

                actuator.Controller.Schedule(creator.CreateSetSlatOperation(1, 64), Priority.High, ExecutionMode.Asynchronous);
                // The slat position uses number 14 plus the same channel offset, with the value 64
                // in the fourth byte.
                Assert.Equal(new byte[] { 0x0A, 14 + 30, 0, 64, 0, 0, 0 }, Written(actuator));
            }
        }

        [Fact]
        public void MoveUpStopAndMoveDown_WriteTheMovementAndStepObjectsOfTheChannel()
        {
            using (var actuator = Connect())
            {
                // A panel for channel 2 with the features of application 1.2.
                var control = new ControlViewModel(2, actuator.Controller, new OperationCreator(),
                    new SupportedFeatures(new System.Version(1, 2), TriggerMode.ReferenceMovement, false, true));

                control.MoveUp.Execute(null);
                // For channel 2 the offset added to the command's number is 60.
                Assert.Equal(new byte[] { 0x0A, 10 + 60, 0, 0, 0, 0, 0 }, Written(actuator));
                control.Stop.Execute(null);
                // Stop has its own number, one above the one for movement.
                Assert.Equal(new byte[] { 0x0A, 11 + 60, 0, 0, 0, 0, 0 }, Written(actuator));
                control.MoveDown.Execute(null);
                // Moving down uses the same number as moving up, with 1 instead of 0 in the fourth
                // byte.
                Assert.Equal(new byte[] { 0x0A, 10 + 60, 0, 1, 0, 0, 0 }, Written(actuator));
            }
        }

        [Fact]
        public void TheOldPanelsWrites_AreValuesOfTheDescription()
        {
            // The connection's Write looks the names the panel passes up in the loaded description.
            var writable = Description().Properties.Where(p => p.WriteOnly && p.ChannelsAware == "SingleChannel").Select(p => p.Name);
            // xUnit's Subset checks that its second set lies within the first: each of the four
            // names the panel writes must be a write-only, single-channel property of the
            // description, which may hold others too.
            Assert.Subset(new System.Collections.Generic.HashSet<string>(writable), new System.Collections.Generic.HashSet<string> { "MoveUp", "Stop", "MoveDown", "CallScene" });
        }

        [Fact]
        public void Scenes_OldApplicationsCallTheChosenScene_NewOnesRecallAndStoreTheConfiguredOnes()
        {
            // A single data item with no device behind it; the old panel writes into it.
            var data = new DataExtension { DataExt = new IData[] { new Data() } };
            var oldScenes = new LanvazaScenesOldViewModel(data, null);
            Assert.True(oldScenes.IsEnabled);
            oldScenes.SelectedScene = 5;
            // The panel counts scenes from 1 and the written value from 0, so scene 5 is written
            // as 4.
            Assert.Equal(4, (int)data.Data.Write.CallScene);

            // With the other arguments equal, application 1.1 has no scenes and 1.2 has them.
            Assert.False(new SupportedFeatures(new System.Version(1, 1), TriggerMode.TravelDetection, true, true).Scenes);
            Assert.True(new SupportedFeatures(new System.Version(1, 2), TriggerMode.TravelDetection, true, true).Scenes);
            using (var actuator = Connect())
            {
                var creator = new OperationCreator();
                actuator.Controller.Schedule(creator.CreateRecallOrSetSceneOperation(1, 5, false));
                // Recalling scene 5 on channel 1 writes 4 with number 20 + 30, scheduled with the
                // default priority and mode.
                Assert.Equal(new byte[] { 10, 20 + 30, 0, 4, 0, 0, 0 }, Written(actuator));
                actuator.Controller.Schedule(creator.CreateRecallOrSetSceneOperation(1, 5, true));
                // Storing the scene writes the same byte with 0x80 added, giving 0x84.
                Assert.Equal(new byte[] { 10, 20 + 30, 0, 0x84, 0, 0, 0 }, Written(actuator));
            }
        }

        [Fact]
        public void DetailedParameterGrid_HasARowPerChannelValue_AndTheValuesTheSimpleTypesHide()
        {
            var description = Description();
            // A grid row is each property that depends on the channel and whose GridViewIndex is
            // not -1.
            var rows = description.Properties.Where(p => p.ChannelsAware != "NoChannels" && p.GridViewIndex != -1).Select(p => p.Name).ToList();
            Assert.Contains("PositionHeight", rows);
            Assert.Contains("WindAlarm1Active", rows);
            Assert.Contains(LanvazaSimpleVersion.MotorErrorPropertyName, rows);
            Assert.Contains(LanvazaSimpleVersion.ManualOperatingActivePropertyName, rows);
            // No name appears twice, so each value gets exactly one row.
            Assert.Equal(rows.Count, rows.Distinct().Count());

            using (var actuator = Connect())
            {
                var positionHeight = description.Properties.Single(p => p.Name == "PositionHeight");
                // The simulation data gives the first channel (index 0) a height of 128 and the
                // fourth channel (index 3) 0.
                Assert.Equal(128, actuator.Device.Read(positionHeight, 0));
                Assert.Equal(0, actuator.Device.Read(positionHeight, 3));
            }
        }

        [Fact]
        public void RecordWidth_StatusRequestsAreNineBytesBeforeApplication12_AndTenFrom12On()
        {
            // Status requests grow from nine bytes under application 1.1 to ten bytes from 1.2 on.
            Assert.Equal(9, new SupportedFeatures(new System.Version(1, 1), TriggerMode.TravelDetection, true, true).NumberOfBytesInRequestsForDeviceStatus);
            Assert.Equal(10, new SupportedFeatures(new System.Version(1, 2), TriggerMode.TravelDetection, true, true).NumberOfBytesInRequestsForDeviceStatus);

            // The match is on the exact data text, so a request spelled with different spacing
            // would not be counted; every request found must declare nine elements.
            var statusRequests = Description().Properties.Where(p => p.Data == "0x50, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00").ToList();
            Assert.NotEmpty(statusRequests);
            Assert.All(statusRequests, p => Assert.Equal(9, p.Elements));
            var newProperties = Description("lanleLor.Lanvaza.LANVAZA_NewProperties.knxml").Properties;
            // Every property of the second description is marked as available from 1.2 on.
            Assert.All(newProperties, p => Assert.Equal("1.2", p.FromVersion));
        }
    }
}
