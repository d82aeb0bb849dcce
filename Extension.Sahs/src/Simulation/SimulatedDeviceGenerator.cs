/*
 * Fills the program's simulated device for the switch actuators: the device's frame length and
 * the answers of the actuator's function property calls (FunctionPropertySimulation) for a SA/S,
 * SA/S Professional or SAH/S with the given number of outputs.
 */
using Extension.Elvotix.Communication;
using lanleLor.Base;

namespace Extension.Elvotix.Simulation
{
    public static class SimulatedDeviceGenerator
    {
        /// <summary>
        /// Long frames: the device object's maximum APDU length.
        /// </summary>
        private const byte MaxApduLength = 55;
        private const byte MaxApduLengthProperty = 56;

        public static void GenerateSimulatedPropertiesForSas(int numberOfOutputs, SimulatedDevice simulatedDevice)
        {
            Generate(new FunctionPropertySimulation(FunctionPropertySimulation.DeviceKind.Sas, numberOfOutputs), simulatedDevice);
        }

        public static void GenerateSimulatedPropertiesForSasProfessional(int numberOfOutputs, SimulatedDevice simulatedDevice)
        {
            Generate(new FunctionPropertySimulation(FunctionPropertySimulation.DeviceKind.SasProfessional, numberOfOutputs), simulatedDevice);
        }

        public static void GenerateSimulatedPropertiesForSahs(int numberOfOutputs, SimulatedDevice simulatedDevice)
        {
            Generate(new FunctionPropertySimulation(FunctionPropertySimulation.DeviceKind.Sahs, numberOfOutputs), simulatedDevice);
        }

        private static void Generate(FunctionPropertySimulation simulation, SimulatedDevice simulatedDevice)
        {
            simulatedDevice.RegisterSimulatedProperty(OperationNameCreator.CreateOperationName(Command.GetCore, MaxApduLengthProperty), new[] { MaxApduLength });
            simulation.Register(simulatedDevice);
        }
    }
}
