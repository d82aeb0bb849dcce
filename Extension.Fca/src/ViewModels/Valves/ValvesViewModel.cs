/*
 * Container of valve view models whose behaviour is all inherited.
 */
namespace lanleLor.Fca.ViewModels.Valves;

public class ValvesViewModel : ContainerViewModel<ValveViewModel>
{
    public ValvesViewModel()
    {
    }
}
