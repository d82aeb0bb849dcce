/*
 * Supplies a strand tab's caption, built from the strand number and a localized word. It also
 * offers a remove button, shown only while the strands view model allows removing strands.
 */
namespace lanleLor.SBus.ViewModels
{
    using System.Windows;

    using Base.ViewModels;

    using Localization;

    public class SBusStrandHeaderViewModel : ViewModelBase
    {
        private readonly SBusStrandViewModel _strand;
        private readonly ISBusManager _manager;

        public SBusStrandHeaderViewModel(SBusStrandViewModel strand, ISBusManager manager)
        {
            this._strand = strand;
            this._manager = manager;
        }

        public virtual string Header => this._strand.Number + ". " + LocalizableStrings.Localized("Strand");

        public Visibility RemoveVisibility => this._manager.StrandsViewModel.CanRemoveStrands ? Visibility.Visible : Visibility.Collapsed;

        public void RemoveSelf()
        {
            // The strand asks for confirmation before it removes itself.
            this._strand.RemoveSelf();
        }
    }
}
