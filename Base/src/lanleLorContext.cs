/*
 * What the program hands an extension when it is initialized: the program's container, from which
 * the extension begins its own lifetime scope, and the slot for the detailed-parameters view model
 * the extension offers.
 */
using Autofac;
using lanleLor.Base.ViewModels;

namespace lanleLor.Base
{
    public class lanleLorContext
    {
        public lanleLorContext(ILifetimeScope container)
        {
            Container = container;
        }

        public ILifetimeScope Container { get; }

        public DetailedParamsViewModelBase DetailedParams { get; set; }
    }
}
