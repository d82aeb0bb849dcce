namespace lanleLor.Ip.View
{
    public partial class DataTemplatesRibbon
    {
    }
}
