/*
 * Declares empty GridCellContext subclasses that differ only by type; the detailed-parameter grid
 * maps property names to them.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Lanvaza.ViewModels
{
    public class LanvazaRainGridCellContext : GridCellContext
    {
    }

    public class LanvazaWindGridCellContext : GridCellContext
    {
    }

    public class LanvazaSnowGridCellContext : GridCellContext
    {
    }

    public class LanvazaModeDependentGridTextCellContext : GridCellContext
    {
    }

    public class LanvazaModeDependentGridStatusCellContext : GridCellContext
    {
    }

    public class LanvazaWeatherAlarmGridCellContext : GridCellContext
    {
    }
}
