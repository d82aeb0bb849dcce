namespace lanleLor.SBus.ViewModels
{
    public partial class SBusStrandViewModel
    {
        /// <summary>
        /// Whether the row has a whole number: a component of its own, which its children follow
        /// as n.1, n.2 ...
        /// </summary>
        private static bool IsInteger(SBusStrandRowViewModel row)
        {
            return row.Component.Parent == null;
        }
    }
}
