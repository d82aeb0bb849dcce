using System.Windows;

namespace lanleLor.GUI.Interfaces {
    /// <summary>
    /// Some components can always be visible.
    /// </summary>
    public interface ICanBeAlwaysVisible {

        /// <summary>
        /// Gets a value indicating whether this instance is always visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is always visible; otherwise, <c>false</c>.
        /// </value>
        bool IsAlwaysVisible { get; }

        /// <summary>
        /// Gets the <see cref="Visibility"/> of this component.
        /// </summary>
        Visibility Visibility { get; }

    }
}
