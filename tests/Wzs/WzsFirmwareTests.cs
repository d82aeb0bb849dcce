/*
 * Checks the weather station's firmware path. Intel HEX lines are loaded as a Firmware, either
 * from a temporary file or from a memory stream. FirmwareGenerator splits the records into
 * nine-byte telegrams, and FirmwareUpdater sends them through a bootloader communication while
 * moving through its states and reporting progress. One test resolves the demo bootloader and
 * updater from the connected extension's scope and runs the update to BootDoneState. Another wires
 * the updater by hand to a bootloader that leaves boot mode on the end telegram, so the update
 * fails. A third checks how records are split into halves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using lanleLor.Wzs;
using lanleLor.Wzs.Firmware;
using lanleLor.Wzs.FirmwareUpdate;
using lanleLor.Wzs.FirmwareUpdate.States;
using lanleLor.Wzs.Model;
using Xunit;

namespace Tests.Wzs
{
    public class WzsFirmwareTests
    {
        /// <summary>
        /// A start record, a full 16-byte data record, a short 8-byte one and the end record.
        /// </summary>
        private static readonly string[] HexLines =
        {
            ":020000021000EC",
            ":10C00000000102030405060708090A0B0C0D0E0F00",
            ":08C0100010111213141516170000",
            ":00000001FF"
        };

        /// <summary>
        /// Collects every log message, so tests can count what was sent.
        /// </summary>
        private sealed class UpdateLog : IFirmwareUpdateLogger
        {
            public List<string> Lines { get; } = new List<string>();

            public void Log(string message)
            {
                Lines.Add(message);
            }
        }

        private static string WriteHexFile()
        {
            // A fresh GUID name keeps runs from sharing a file; the caller deletes it in finally.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".hex");
            File.WriteAllLines(path, HexLines);
            return path;
        }

        [Fact]
        public void FirmwareUpdateOfTheSimulatedSensor_RunsTheBootloaderStatesToTheEnd()
        {
            using (var wzs = new SimulatedWzs())
            {
                wzs.Connect();
                Assert.IsType<WzsExtension>(wzs.Extension);
                var bootLoader = wzs.Scope.Resolve<IBootLoaderCommunicationProvider>().GetBootLoaderCommunication();
                Assert.IsType<DemoBootLoaderCommunication>(bootLoader);
                // The demo bootloader reports firmware version 1.0.
                Assert.Equal("1.0", bootLoader.ReadVersionInformation().FirmwareVersion);

                var path = WriteHexFile();
                try
                {
                    var firmware = wzs.Scope.Resolve<IFirmwareProvider>().LoadFirmware(path);
                    var updater = wzs.Scope.Resolve<IFirmwareUpdater>();
                    var progress = wzs.Scope.Resolve<IFirmwareUpdateProgressLogger>();
                    var log = new UpdateLog();

                    // The assertions that follow run as soon as this call returns, with no
                    // waiting.
                    updater.StartFirmwareUpdate(firmware, log);

                    // A completed update ends in BootDoneState, with progress at 100 and the
                    // action "Done".
                    Assert.IsType<BootDoneState>(((FirmwareUpdater)updater).FirrmwareUpdaterState);
                    Assert.Equal(100.0, progress.Progress);
                    Assert.Equal("Done", progress.CurrentAction);
                    // The boot base, then the five telegrams after the start record.
                    Assert.Single(log.Lines, line => line.StartsWith("WZ/S: Sent boot base (0x00,0x00,0x10,0x00)"));
                    Assert.Equal(5, log.Lines.Count(line => line.StartsWith("WZ/S: Sent telegram")));
                }
                finally
                {
                    // The temporary file is removed even when an assertion fails.
                    File.Delete(path);
                }
            }
        }

        /// <summary>
        /// The sensor's bootloader as the demo one, except that it leaves boot mode on the end telegram.
        /// </summary>
        private sealed class LeavingBootLoader : IBootLoaderCommunication, IBootLoaderCommunicationProvider
        {
            /// <summary>
            /// Apart from the boot state after the end telegram, every call is passed on to the
            /// demo bootloader.
            /// </summary>
            private readonly DemoBootLoaderCommunication _demo = new DemoBootLoaderCommunication();
            private bool _endSent;

            public BootState GetBootState() => _endSent ? BootState.NotInBootMode : _demo.GetBootState();
            /// <summary>
            /// The flag is reset on every telegram, so it is true only while the most recent
            /// telegram was the end one.
            /// </summary>
            public void SendTelegram(Telegram telegram) { _endSent = telegram.TelegramType == TelegramType.End; _demo.SendTelegram(telegram); }
            public void SendBootStart() => _demo.SendBootStart();
            public BootloaderInformation ReadVersionInformation() => _demo.ReadVersionInformation();
            /// <summary>
            /// Acting as its own provider lets the same instance serve where a provider is asked
            /// for.
            /// </summary>
            public IBootLoaderCommunication GetBootLoaderCommunication() => this;
        }

        [Fact]
        public void FirmwareUpdate_WhoseLastTelegramIsNotAcknowledged_DoesNotEndAsDone()
        {
            // The lines are joined with newlines into a stream, so no file is needed.
            var firmware = new Firmware(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(string.Join("\n", HexLines))));
            // The updater is built directly with this bootloader instead of being resolved from a
            // scope.
            var updater = new FirmwareUpdater(new LeavingBootLoader(), new FirmwareGenerator());

            // When the bootloader is out of boot mode after the end telegram, StartFirmwareUpdate
            // throws WzsException.
            Assert.Throws<lanleLor.Wzs.Exceptions.WzsException>(() => updater.StartFirmwareUpdate(firmware, new UpdateLog()));

            // The updater stays in BootDataState, and its progress does not reach 100.
            Assert.IsType<BootDataState>(updater.FirrmwareUpdaterState);
            Assert.NotEqual(100.0, updater.Progress);
        }

        [Fact]
        public void HexRecords_BecomeNineByteTelegrams_InLowerAndUpperHalves()
        {
            var firmware = new Firmware(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(string.Join("\n", HexLines))));

            var telegrams = new FirmwareGenerator().GenerateTelegrams(firmware).ToArray();

            // The start record gives one normal telegram. The 16-byte record gives a normal lower
            // and upper pair, the 8-byte record a short lower and upper pair, and the end record a
            // single end telegram.
            Assert.Equal(new[] { TelegramType.Normal, TelegramType.Normal, TelegramType.Normal, TelegramType.Short, TelegramType.Short, TelegramType.End },
                telegrams.Select(t => t.TelegramType).ToArray());
            Assert.Equal(new[] { FirmwareBlockPart.Lower, FirmwareBlockPart.Lower, FirmwareBlockPart.Upper, FirmwareBlockPart.Lower, FirmwareBlockPart.Upper, FirmwareBlockPart.Lower },
                telegrams.Select(t => t.FirmwareBlockPart).ToArray());
            // The address bytes as the record holds them and the first seven data bytes, then the other nine.
            Assert.Equal(new byte[] { 0xC0, 0x00, 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06 }, telegrams[1].Data);
            // The upper half carries data bytes 07 to 0F, so 7 + 9 = 16 bytes of the record.
            Assert.Equal(new byte[] { 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F }, telegrams[2].Data);
            // The short record gets its length first; its second half is padded with zeros.
            Assert.Equal(new byte[] { 0x08, 0xC0, 0x10, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15 }, telegrams[3].Data);
            // The short lower half holds the length 8, the address C0 10 and six data bytes. The
            // upper half holds the remaining 0x16 and 0x17 followed by seven zeros.
            Assert.Equal(new byte[] { 0x16, 0x17, 0, 0, 0, 0, 0, 0, 0 }, telegrams[4].Data);
        }
    }
}
