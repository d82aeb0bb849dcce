/*
 * Read-only view of how one channel is applied: whether it acts as a controller or an actuator,
 * which heating and cooling stages and outputs it uses, and which window, dew-point and level
 * monitors are active. It also holds how the internal and two external temperature measurements
 * are weighted, each weight as one raw byte. All values come from the inherited Initialize.
 */
using Extension.Hvac.Model.Enums;

namespace Extension.Hvac.Interfaces
{
    public interface IHvacChannelApplicationConfiguration : IHvacConfigurationPart
    {
        DeviceFunction DeviceFunction { get; }

        HeatingStage HeatingStage { get; }

        HeatingCoolingSystemType HeatingCoolingSystemType { get; }

        HeatingStage AdditionalHeatingStage { get; }

        CoolingStage CoolingStage { get; }

        Model.Enums.Monitoring WindowStatusMonitoring { get; }

        Model.Enums.Monitoring DewPointMonitoring { get; }

        Model.Enums.Monitoring LevelStatusMonitoring { get; }

        CoolingStage AdditionalCoolingStage { get; }

        OutputForHeatingOrCoolingStage OutputForHeatingStage { get; }

        OutputForHeatingOrCoolingStage OutputForCoolingStage { get; }

        OutputForHeatingOrCoolingStage AdditionalOutputForHeatingStage { get; }

        OutputForHeatingOrCoolingStage AdditionalOutputForCoolingStage { get; }

        byte WeightInternalMeasurement { get; }

        byte WeightExternalMeasurement1 { get; }

        byte WeightExternalMeasurement2 { get; }
    }
}
