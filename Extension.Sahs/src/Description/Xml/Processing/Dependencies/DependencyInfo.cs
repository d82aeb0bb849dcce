/*
 * Holds one dependency's operands and operators, which ReadDependenciesInfoStep appends in
 * document order to a list that starts empty.
 */
using System.Collections.Generic;

namespace Extension.Elvotix.Description.Xml.Processing.Dependencies {
    public class DependencyInfo {
        public IList<IDependencyObject> DependencyObjects { get; set; }

        public DependencyInfo() {
            DependencyObjects = new List<IDependencyObject>();
        }
    }
}
