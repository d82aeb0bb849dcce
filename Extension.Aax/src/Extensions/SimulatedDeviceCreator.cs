/*
 * Builds a SimulatedDevice and preloads it with canned replies, each keyed by a rendered
 * AaxCommand request. Both extensions call it from InitializeSimulationMode with their channel
 * count. That count shapes only the constructor call and the first byte of the device-config
 * reply; every other table is the same for both. Scene-data replies for output A are generated in
 * a loop from the scene assignments in scene configuration 0.
 */
using lanleLor.Aax.Communication;
using lanleLor.Aax.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;

namespace lanleLor.Aax.Extensions
{
    public static class SimulatedDeviceCreator
    {
        /// <summary>
        /// Creates a simulated device generic for AAA
        /// </summary>
        public static SimulatedDevice Create(IBranding branding, byte numberOfChannels, ushort deviceType, string deviceName, IExtension extension)
        {
            var simulatedDevice = new SimulatedDevice(branding, numberOfChannels, deviceType, extension);

            // The first byte sets bit 0x80 and carries the channel count in its low bits, giving
            // 0x82 for Aaa212 and 0x84 for Aas412.
            simulatedDevice.RegisterSimulatedProperty(AaxCommand.ReadDeviceConfig.Render(), new byte[] { (byte)(0x80 | numberOfChannels), 0x43, 0x00, 0x04, 0x04, 0x02 });
            // Output configurations are registered for indices 0 to 3 whatever the channel count;
            // the first byte of each reply repeats its index.
            simulatedDevice.RegisterSimulatedProperty(AaxCommand.ReadOutputChannelConfig.Render(0), new byte[] { 0x00, 0x23, 0x04 });
            simulatedDevice.RegisterSimulatedProperty(AaxCommand.ReadOutputChannelConfig.Render(1), new byte[] { 0x01, 0x34, 0x00 });
            simulatedDevice.RegisterSimulatedProperty(AaxCommand.ReadOutputChannelConfig.Render(2), new byte[] { 0x02, 0x34, 0x00 });
            simulatedDevice.RegisterSimulatedProperty(AaxCommand.ReadOutputChannelConfig.Render(3), new byte[] { 0x03, 0x34, 0x00 });
            // Scene configuration 0 differs from 1 to 3: its third through twelfth bytes hold the
            // same values as outputAScenes below, so the two must be changed together.
            simulatedDevice.RegisterSimulatedProperty(AaxCommand.ReadSceneConfig.Render(0), new byte[] { 0x00, 0x01, 0x12, 0x02, 0x03, 0x04, 0x16, 0x21, 0x00, 0x00, 0x10, 0x40, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            simulatedDevice.RegisterSimulatedProperty(AaxCommand.ReadSceneConfig.Render(1), new byte[] { 0x01, 0x01, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x10, 0x0F, 0x0D, 0x0C, 0x0B, 0x40 });
            simulatedDevice.RegisterSimulatedProperty(AaxCommand.ReadSceneConfig.Render(2), new byte[] { 0x02, 0x01, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x10, 0x0F, 0x0D, 0x0C, 0x0B, 0x40 });
            simulatedDevice.RegisterSimulatedProperty(AaxCommand.ReadSceneConfig.Render(3), new byte[] { 0x03, 0x01, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x10, 0x0F, 0x0D, 0x0C, 0x0B, 0x40 });

            simulatedDevice.RegisterSimulatedProperty(AaxCommand.RdDevData.Render(), new byte[] { 0x8B, 0xF0 });
            // In the state-data and channel-data replies, the second byte repeats the index given
            // to Render.
            simulatedDevice.RegisterSimulatedProperty(AaxCommand.RdStateData.Render(0), new byte[] { 0x91, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            simulatedDevice.RegisterSimulatedProperty(AaxCommand.RdStateData.Render(1), new byte[] { 0x91, 0x01, 0x00, 0x00, 0x00, 0x00, 0xC2, 0x02 });
            simulatedDevice.RegisterSimulatedProperty(AaxCommand.RdStateData.Render(2), new byte[] { 0x91, 0x02, 0x00, 0x00, 0x00, 0x00, 0xC2, 0x02 });
            simulatedDevice.RegisterSimulatedProperty(AaxCommand.RdStateData.Render(3), new byte[] { 0x91, 0x03, 0x00, 0x00, 0x00, 0x00, 0xC2, 0x02 });
            simulatedDevice.RegisterSimulatedProperty(AaxCommand.RdChData.Render(0), new byte[] { 0x8F, 0x00, 0x12, 0x00, 0x00, 0x00, 0xC2, 0x02 });
            simulatedDevice.RegisterSimulatedProperty(AaxCommand.RdChData.Render(1), new byte[] { 0x8F, 0x01, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            simulatedDevice.RegisterSimulatedProperty(AaxCommand.RdChData.Render(2), new byte[] { 0x8F, 0x02, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            simulatedDevice.RegisterSimulatedProperty(AaxCommand.RdChData.Render(3), new byte[] { 0x8F, 0x03, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });

            // Output A has scenes in use: its assigned scenes (from its scene configuration) are read
            // when its tab is open; each answer is the scene number and its value in percent.
            var outputAScenes = new byte[] { 0x12, 0x02, 0x03, 0x04, 0x16, 0x21, 0x00, 0x00, 0x10, 0x40 };
            // assignment runs from 1 to 10 and is one-based, while the array index is assignment -
            // 1.
            for (byte assignment = 1; assignment <= outputAScenes.Length; assignment++)
            {
                // Zero entries mark unused slots and get no reply. For example, assignment 5 reads
                // 0x16 and registers 0x10, 0x40 (4 << 4), 0x16, 50 (5 * 10), 0x00; assignments 7
                // and 8 are skipped.
                if (outputAScenes[assignment - 1] != 0)
                    simulatedDevice.RegisterSimulatedProperty(AaxCommand.RdSceneData.Render(0, SceneAction.Read, assignment), new byte[] { 0x10, (byte)((assignment - 1) << 4), outputAScenes[assignment - 1], (byte)(assignment * 10), 0x00 });
            }

            return simulatedDevice;
        }
    }
}
