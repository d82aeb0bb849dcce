/*
 * Immutable pairing of a primary label, a label and an EnergyGroupingType, all fixed at
 * construction with no validation and no change notification.
 */
namespace Extension.Elvotix.ViewModels.Energy
{
    using Extension.Elvotix.ViewModels;

    public class EnergyGroupingItem
    {
        public string PrimaryLabel { get; }
        public string Label { get; }
        public EnergyGroupingType EnergyGroupingType { get; }

        public EnergyGroupingItem(string primaryLabel, string label, EnergyGroupingType energyGroupingType)
        {
            PrimaryLabel = primaryLabel;
            Label = label;
            EnergyGroupingType = energyGroupingType;
        }
    }
}
