namespace Extension.Elvotix.Model.Shutter
{
    public enum WeatherAlarmsPriorityOrder : int
    {
        WindRainFrost,                    // 1.Wind, 2.Rain, 3.Frost
        WindFrostRain,                    // 1.Wind, 2.Frost, 3.Rain
        RainWindFrost,                    // 1.Rain, 2.Wind, 3.Frost
        RainFrostWind,                    // 1.Rain, 2.Frost, 3.Wind
        FrostWindRain,                    // 1.Frost, 2.Wind, 3.Rain
        FrostRainWind                     // 1.Frost, 2.Rain, 3.Wind
    }
}
