/*
 * The summary line of the updates tab, refreshed from the update manager's state.
 */
namespace lanleLor.Base.Interfaces
{
    public interface IUpdateOverview
    {
        string OverviewText { get; }

        bool NeedsUpdate { get; }

        void Refresh();
    }
}
