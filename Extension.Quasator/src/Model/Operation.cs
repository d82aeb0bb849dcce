namespace lanleLor.Quasator.Model
{
    internal enum Operation
    {
        // Read the overview configuration
        ReadConfiguraiton = 0,
        // Status and value informations for every active meter
        StatusAndValues,

        //Read status information for switches
        ReadSwitchStatus,

        //Switch output pin on or off
        SwitchOutput,

        //Read actual data mean values and status of a sub meter
        ReadSubMeterValueAndStatus,

        //Read Totat meter data values
        ReadMeterTotalValue,

        //Read detailed data of a meter
        ReadSubMeterDetailedData,

        //Start sub meter calculation
        StartIntermediateMeter,

        //Read Start parameters
        ReadStartMeterParameters,

        //Read Stop/Cut off parmeters
        ReadStopMeterParameters,

        //Read Output status
        ReadOutputStatus,

        //Read frequency status
        ReadFrequencyError,

        //Read micro controller status
        ReadMicroControllerActive,

        //Set time
        SetTime,
    }
}
