namespace lanleLor.Fca.Model
{
    /*
     * The drive of a valve tab; each name is also the key of the tab's caption.
     */
    public enum ValveDriveType
    {
        Unset,
        Analogue,
        MotorDriven3Point,
        Thermoelectric
    }
}
