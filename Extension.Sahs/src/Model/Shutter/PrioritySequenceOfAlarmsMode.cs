namespace Extension.Elvotix.Model.Shutter
{
    public enum PrioritySequenceOfAlarmsMode
    {
        WeatherBlockForced,           // Weather >> Block >> Forced
        WeatherForcedBlock,           // Weather >> Forced >> Block
        BlockWeatherForced,           // Block   >> Weather >> Forced
        BlockForcedWeather,           // Block   >> Forced >> Weather
        ForcedWeatherBlock,           // Forced  >> Weather >> Block
        ForcedBlockWeather            // Forced  >> Block >> Weather
    }
}
