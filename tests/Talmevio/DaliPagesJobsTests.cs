/*
 * The jobs of the DALI pages of lanleLor.Talmevio, each down to the first link that needs WPF: the
 * page view models that load without WPF drive the commands manager or the command sender, which
 * write to the gateway (through the controller to the simulated device, or as frames handed to the
 * host's write command). Pages whose classes need WPF to load (navigation rows, addresses and groups,
 * details, buttons, emergency results, exports of the address and group pages) are tested at the
 * commands they send and the writers they rest on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.Model.Configuration;
using lanleLor.Base;
using lanleLor.Communication.Operations;
using lanleLor.Talmevio.Communication.Events;
using lanleLor.Talmevio.Communication.Operations;
using ReportOutputType = Extension.DALI.Reports.ReportOutputType;
using lanleLor.Base.Interfaces;
using lanleLor.Talmevio.ViewModels.All;
using lanleLor.Talmevio.ViewModels.Dali;
using lanleLor.Talmevio.ViewModels.Dali.DeviceTab;
using lanleLor.Talmevio.ViewModels.EmergencyLight;
using lanleLor.Talmevio.ViewModels.LightController;
using Microsoft.Practices.Prism.Events;
using Xunit;

namespace Tests.Talmevio
{
    public class DaliPagesJobsTests
    {
        /// <summary>
        /// Gateway is the first byte of most frames below; the AddGroup, RemoveGroup,
        /// EmergencyTestStatus and EmergencyTestResult frames begin with other values.
        /// </summary>
        private const byte Gateway = 8;

        [Fact]
        public void EmergencyTestStartIsWrittenToTheGateway()
        {
            // Each test builds its own fixture, which gives it its own container, simulated device
            // and Sent list; the using block disposes them at the end.
            using (var fixture = new DaliPagesFixture(newGeneration: true))
            {
                var sender = fixture.Container.Resolve<ICommandSender>();
                // Initialize hands the sender the fixture's description, and every test here calls
                // it before sending anything.
                sender.Initialize(fixture.Description);

                sender.TriggerEmergencyTest(1, 5, EmergencyTestTypes.FunctionTestAsync);

                // The frame reaches the simulated gateway's command property through the
                // controller. The asynchronous function test is expected to arrive as the
                // FunctionalTest code, placed after channel 1 and address 5.
                fixture.WaitForGatewayCommand(Gateway, (byte)Command.TriggerEmergencyTest, 1, 5, (byte)EmergencyTestTypes.FunctionalTest);
            }
        }

        [Fact]
        public void DeviceTab_UnselectedLevel_IsStoredAndSentAsCentralValue()
        {
            using (var fixture = new DaliPagesFixture(newGeneration: true))
            {
                // The first constructor argument is null; only the events and the commands manager
                // are used here.
                var selectionLevel = new DaliSelectionLevelViewModel(null, fixture.EventAggregator, fixture.CommandsManager, fixture.Description);

                // Setting the level both writes a frame through the commands manager and stores
                // the value in the description's device settings.
                selectionLevel.BrightnessLevelUnselected = 30;

                // The level 30 sits at the fifth byte of the frame with command 203, and the frame
                // is padded with zeros to ten bytes.
                fixture.WaitForGatewayCommand(Gateway, 203, 0, 0, 30, 0, 0, 0, 0, 0);
                Assert.Equal(30, fixture.Description.DeviceSettings.BrightnessLevelUnselected);
            }
        }

        [Fact]
        public void OverviewTable_SetsTheGroupLevel_AndTogglesTheStaircaseFunctionOfTheRow()
        {
            using (var fixture = new DaliPagesFixture(newGeneration: false))
            {
                // Row for group 2 of an older-generation device; Initialize runs before any value
                // is set.
                var row = AllRowViewModel.Get(2, fixture.CommandsManager, true, true, false);
                row.Initialize(true);

                // Setting a value checks its box and sends the group level straight away, while
                // the row's staircase command goes out under its own property name.
                row.BrightnessLevel.Value = 128;
                row.Staircase.SendCommand();

                Assert.True(row.BrightnessLevel.IsChecked);
                // Group 2 and level 128 follow the command code and a zero byte.
                Assert.Equal(new byte[] { Gateway, 190, 0, 2, 128, 0, 0, 0, 0, 0 }, fixture.LastSent("SetKNXGroupLevel"));
                // The staircase frame carries 1, which switches the function on from the row's
                // initial state.
                Assert.Equal(new byte[] { Gateway, 181, 0, 2, 1, 0, 0, 0, 0, 0 }, fixture.LastSent("KNXGroupStaircaseActivate"));
            }
        }

        [Fact]
        public void Details_SetTheBrightnessOfABallast_AndActivateTheBurnInOfAGroup()
        {
            using (var fixture = new DaliPagesFixture(newGeneration: true))
            {
                var sender = fixture.Container.Resolve<ICommandSender>();
                sender.Initialize(fixture.Description);

                // Ballast 4 of channel 1 is addressed as a slave, and group 2 of channel 1 gets
                // the burn-in. Each frame is written under its own property name, built from the
                // channel, the item and the value.
                sender.SetBrightness(1, 4, 200, ItemType.Slave);
                sender.ActivateBurnIn(1, 2, GroupOrDevice.Group);

                // The brightness frame has five bytes and the burn-in frame has ten; group 2
                // appears as 0x82 after channel 1, followed by 1.
                fixture.WaitForWritten($"SetBrightnessOnCh1{ItemType.Slave}4To200", Gateway, 0x85, 1, 4, 200);
                fixture.WaitForWritten("ActivateCh1Group2BurnIn", Gateway, 0xBF, 1, 0x82, 1, 0, 0, 0, 0, 0);
            }
        }

        [Fact]
        public void Details_SwitchingTheStaircaseOfAGroup_IsSentAsStaircaseControl()
        {
            using (var fixture = new DaliPagesFixture(newGeneration: true))
            {
                var sender = fixture.Container.Resolve<ICommandSender>();
                sender.Initialize(fixture.Description);

                sender.SwitchStaircase(1, 2, GroupOrDevice.Group, true);

                // Switching the staircase on uses the same layout as the burn-in, with the
                // StairControl code and 1 for on.
                fixture.WaitForWritten("ActivateCh1Group2Staircase", Gateway, (byte)Command.StairControl, 1, 0x82, 1, 0, 0, 0, 0, 0);
            }
        }

        [Fact]
        public void AddressesAndGroups_AddingAndRemovingABallast_IsSentAndKeptInTheGroupsOfTheOutput()
        {
            using (var fixture = new DaliPagesFixture(newGeneration: false))
            {
                // Resolved from the fixture's container, this manager reflects the group
                // memberships that the commands manager records.
                var items = fixture.Container.Resolve<IDaliItemsDataManager>();
                // Output 1 is made current first, and its number then appears as the second byte
                // of the group frames.
                fixture.CommandsManager.ChangeChannel(1);

                // Ballast 5 joins group 3: both numbers follow 128 at the fourth and fifth bytes,
                // and group 3 of output 1 then holds 5.
                fixture.CommandsManager.AddGroup(5, 3);
                Assert.Equal(new byte[] { 10, 1, 128, 5, 3, 0, 0, 0, 0, 0 }, fixture.LastSent("AddGroup"));
                Assert.Equal(new byte[] { 5 }, items.GetDevicesInGroup(1, 3));

                // Removal sends the same layout with 11 in place of 10 and empties group 3 again.
                fixture.CommandsManager.RemoveGroup(5, 3);
                Assert.Equal(new byte[] { 11, 1, 128, 5, 3, 0, 0, 0, 0, 0 }, fixture.LastSent("RemoveGroup"));
                Assert.Empty(items.GetDevicesInGroup(1, 3));
            }
        }

        [Fact]
        public void Buttons_NewAddressingResetAndSolveConflicts_AreSentForTheCurrentOutput()
        {
            using (var fixture = new DaliPagesFixture(newGeneration: false))
            {
                fixture.CommandsManager.ChangeChannel(1);

                // The three buttons run in turn on output 1. Search and reset carry the output at
                // the third byte; conflict solving has zero there and carries its argument 1 at
                // the fifth byte.
                fixture.CommandsManager.SearchSlaves();
                fixture.CommandsManager.ResetBallast(7);
                fixture.CommandsManager.SolveConflict(1);

                Assert.Equal(new byte[] { Gateway, 218, 1, 0, 1, 0, 0, 0, 0, 0 }, fixture.LastSent("SearchSlaves"));
                Assert.Equal(new byte[] { Gateway, 240, 1, 7, 1, 0, 0, 0, 0, 0 }, fixture.LastSent("ResetBallast"));
                Assert.Equal(new byte[] { Gateway, 219, 0, 0, 1, 0, 0, 0, 0, 0 }, fixture.LastSent("SolveConflicts"));
            }
        }

        [Fact]
        public void Monitoring_SetsTheMonitoringFlagOfTheOutputsBallasts()
        {
            using (var fixture = new DaliPagesFixture(newGeneration: true))
            {
                var sender = fixture.Container.Resolve<ICommandSender>();
                sender.Initialize(fixture.Description);

                // Searches channel 1 with monitoring on. The check covers only the gateway, the
                // command code, the channel and the last non-zero byte being 1, not the frame's
                // full layout.
                sender.SearchSlaves(1, true);

                fixture.Communication.WaitUntil(() => fixture.Communication.Extension.SimulatedDevice.Read("Obj7.Prop201") is byte[] frame
                    && frame[0] == Gateway && frame[1] == (byte)Command.SearchSlaves && frame[2] == 1 && frame.Last(b => b != 0) == 1);
            }
        }

        /// <summary>
        /// The gateway's list of enabled ballasts (DaliResponseDispatcher.OnEnabledSlaves, whose navigation needs
        /// WPF) is stored in the configuration provider: an enabled ballast is addressed as a slave, a disabled one
        /// by its groups, and a ballast whose configuration is not read yet is passed over.
        /// </summary>
        [Fact]
        public void EnabledSlaves_SetTheAddressingOfTheReadBallasts_AndPassOverTheOthers()
        {
            using (var fixture = new DaliPagesFixture(newGeneration: true))
            {
                var configurations = fixture.Container.Resolve<IConfigurationProvider>();
                // A read configuration for ballast 5 of output 1 is added first, while ballast 6
                // has no configuration.
                configurations.AddSlaveConfiguration(new SlaveConfiguration(1, 5, 0));

                configurations.SetSlaveEnabled(1, 5, false);
                Assert.Equal(SlaveMode.GroupAddressing, configurations.GetSlaveConfiguration(1, 5).SlaveModeConfiguration);
                configurations.SetSlaveEnabled(1, 5, true);
                Assert.Equal(SlaveMode.SlaveAddressing, configurations.GetSlaveConfiguration(1, 5).SlaveModeConfiguration);
                // Enabling ballast 6, which has no read configuration, passes only if it completes
                // without throwing; nothing else is checked.
                configurations.SetSlaveEnabled(1, 6, true);
            }
        }

        [Fact]
        public void EmergencyStatus_ClickOnATestNotReady_AbortsIt_AndThenOffersTheStartButtons()
        {
            using (var fixture = new DaliPagesFixture(newGeneration: false))
            {
                // Status view model for converter 4, with its first argument null.
                var status = new DaliEmergencyTestStatusViewModel(null, fixture.CommandsManager) { Id = 4 };

                // The first click sends the 232 frame with 4 at the fourth byte, and the caption
                // becomes a dash.
                status.Click();
                Assert.Equal(new byte[] { Gateway, 232, 0, 4, 0, 0, 0, 0, 0, 0 }, fixture.LastSent("EmergencyTest"));
                Assert.Equal("-", status.TestCaption);

                // The second click only reveals the start buttons, because Sent still holds a
                // single EmergencyTest frame.
                status.Click();
                Assert.True(status.IsButtonVisible);
                Assert.Single(fixture.Sent, s => s.Item1 == "EmergencyTest");
            }
        }

        [Fact]
        public void EmergencyResultsStatusAndLevel_AreRequestedAndSetPerConverter()
        {
            using (var fixture = new DaliPagesFixture(newGeneration: false))
            {
                fixture.CommandsManager.ChangeChannel(1);

                // The status and result requests start with 7, then output 1, the command code and
                // converter 4. The level frame starts with Gateway and carries output 1, converter
                // 4 and level 200 in that order.
                fixture.CommandsManager.EmergencyTestStatus(4);
                fixture.CommandsManager.EmergencyTestResult(4);
                fixture.CommandsManager.SetEmergencyLevel(200, 4);

                Assert.Equal(new byte[] { 7, 1, 223, 4, 0, 0, 0, 0, 0, 0 }, fixture.LastSent("EmergencyTestStatus"));
                Assert.Equal(new byte[] { 7, 1, 224, 4, 0, 0, 0, 0, 0, 0 }, fixture.LastSent("EmergencyTestResult"));
                Assert.Equal(new byte[] { Gateway, 230, 1, 4, 200, 0, 0, 0, 0, 0 }, fixture.LastSent("SetEmergencyLevel"));
            }
        }

        [Fact]
        public void LightControllerOffset_IsWrittenSwitchedAndShownAsPercent()
        {
            using (var fixture = new DaliPagesFixture(newGeneration: false))
            {
                var offset = new OffsetViewModel(2, fixture.CommandsManager) { SelectedOffsetValue = 7 };

                // Writing sends the selected 7 after the 2. Switching sends 1 because no active
                // offset has been reported yet. SetSlaveOffset then reports 8, which the view
                // shows as 60%.
                offset.WriteOffsetCommand.Execute(null);
                offset.SwitchOffsetCommand.Execute(null);
                offset.SetSlaveOffset(true, 8, 0);

                Assert.Equal(new byte[] { Gateway, 184, 0, 2, 7, 0, 0, 0, 0, 0 }, fixture.LastSent("SetControlSlaveOffset"));
                Assert.Equal(new byte[] { Gateway, 182, 0, 2, 1, 0, 0, 0, 0, 0 }, fixture.LastSent("ControlSlaveOffsetActivate"));
                Assert.Equal("60%", offset.ActualValue);
            }
        }

        [Fact]
        public void GatewayWorkCheck_IdleAnswerIsDone_AndNoAnswerIsATimeout()
        {
            using (var fixture = new DaliPagesFixture(newGeneration: true))
            {
                // The work-check property is object 5, property 201, with one element at index 1,
                // and DeviceInfo lists only this property.
                var property = new DeviceInfoProperty { Name = "CheckWorkInProgress", ObjectId = 5, PropertyId = 201, Elements = 1, Index = 1 };
                var deviceInfo = new DeviceInfo { Properties = new[] { property } };
                var statuses = new List<DaliWorkInProgressEvent.ResponseStatus>();
                // PublisherThread runs the handler during Publish, so each status is in the list
                // by the time Execute returns. The last argument keeps a strong reference to the
                // list's Add.
                fixture.EventAggregator.GetEvent<DaliWorkInProgressEvent>().Subscribe(statuses.Add, ThreadOption.PublisherThread, true);
                var access = fixture.Communication.Communication.DeviceAccess;

                // No value has been written to the property yet, so this check ends in Timeout.
                new DaliCheckWorkInProgressCommand(new OperationRequest(property), deviceInfo, fixture.EventAggregator).Execute(access, 0, 0);
                // After 0 is written, the next check counts the idle answer as a received
                // response.
                access.WriteProperty(property, 0, new byte[] { 0 });
                new DaliCheckWorkInProgressCommand(new OperationRequest(property), deviceInfo, fixture.EventAggregator).Execute(access, 0, 0);

                Assert.Equal(new[] { DaliWorkInProgressEvent.ResponseStatus.Timeout, DaliWorkInProgressEvent.ResponseStatus.ReceivedResponce }, statuses.ToArray());
            }
        }

        [Fact]
        public void LightControllerOffset_ReportedActive_IsSwitchedOff()
        {
            using (var fixture = new DaliPagesFixture(newGeneration: false))
            {
                var offset = new OffsetViewModel(2, fixture.CommandsManager);

                // The third argument 1 reports the offset as active, so switching sends 0 to turn
                // it off.
                offset.SetSlaveOffset(true, 7, 1);
                offset.SwitchOffsetCommand.Execute(null);

                Assert.Equal(new byte[] { Gateway, 182, 0, 2, 0, 0, 0, 0, 0, 0 }, fixture.LastSent("ControlSlaveOffsetActivate"));
            }
        }

        [Fact]
        public void DeviceTabReport_OfAnotherOfferedTypeOnTheFirstRun_IsWritten()
        {
            using (var fixture = new DaliPagesFixture(newGeneration: true))
            {
                // A GUID in the file name keeps runs apart, and Xls is chosen as the output type.
                var report = new ReportGenerationViewModel(fixture.Container.Resolve<IDaliItemsDataManager>(), fixture.Description,
                    fixture.Container.Resolve<ICommunicationControllerService>())
                { ReportFileName = "lanleLorTests-" + Guid.NewGuid().ToString("N"), ReportOutputType = ReportOutputType.Xls };
                // The test looks for a .txt file in the reports folder next to the DALI assembly.
                var file = Path.Combine(Path.GetDirectoryName(typeof(ReportOutputType).Assembly.Location), "reports", report.ReportFileName + ".txt");
                try
                {
                    // Generation finishes asynchronously, so ReportIsReady is polled before the
                    // file is checked.
                    report.GenerateReport.Execute(null);

                    fixture.Communication.WaitUntil(() => report.ReportIsReady);
                    Assert.True(File.Exists(file));
                }
                finally
                {
                    // The file is deleted in finally so that a failed assertion leaves nothing
                    // behind.
                    File.Delete(file);
                }
            }
        }

        [Fact]
        public void ExcelExport_WritesLabelAndValueRowsIntoANamedSheet()
        {
            // A GUID in the temp file name keeps runs apart.
            var file = Path.Combine(Path.GetTempPath(), "lanleLorTests-" + Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                // The using block closes the workbook before the file is opened read-only below.
                using (var workbook = Excel.CreateWorkbook(file))
                {
                    var sheet = Excel.AddWorksheet(workbook, "Output A - Addresses");
                    // SetCellValue takes the column before the row: (1,1) lands in A1, (2,1) in B1
                    // and (1,3) in A3.
                    Excel.SetCellValue(sheet, 1, 1, "KNX number:");
                    Excel.SetCellValue(sheet, 2, 1, 5);
                    Excel.SetCellValue(sheet, 1, 3, "Groups");
                }

                using (var workbook = SpreadsheetDocument.Open(file, false))
                {
                    Assert.Equal("Output A - Addresses", workbook.WorkbookPart.Workbook.Descendants<Sheet>().Single().Name.Value);
                    var cells = workbook.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<Cell>()
                        .ToDictionary(c => c.CellReference.Value, c => c.CellValue?.Text ?? c.InnerText);
                    Assert.Equal("KNX number:", cells["A1"]);
                    Assert.Equal("5", cells["B1"]);
                    Assert.Equal("Groups", cells["A3"]);
                }
            }
            finally
            {
                // The file is deleted in finally, even when an assertion fails.
                File.Delete(file);
            }
        }
    }
}
