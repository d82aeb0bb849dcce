namespace Extension.Elvotix.Model.Shutter
{
    public enum LimitTravelRangeMode
    {
        Disabled,                       // Disabled
        ViaBlindsShutterUpDownLimited,  // via "Blinds/Shutter: Up/Down limited"
        ViaObjectEnableLimitation // via objects "Enable limitation" 
    }
}
