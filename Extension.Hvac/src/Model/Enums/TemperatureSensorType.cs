namespace Extension.Hvac.Model.Enums
{
    public enum TemperatureSensorType
    {
        Pt100,
        Pt1000,
        Ntc,
        Kty,

        // ReSharper disable once InconsistentNaming
        Ni01,

        // ReSharper disable once InconsistentNaming
        Ni02
    }
}
