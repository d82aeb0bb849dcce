namespace Extension.Elvotix.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// The constraint lets callers use IEnergyItem members on each item without casting.
    /// </summary>
    public interface IEnergyItemProvider<T> where T : IEnergyItem
    {
        IEnumerable<T> GetItems();
    }
}
