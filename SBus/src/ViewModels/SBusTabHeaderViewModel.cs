/*
 * Provides the connection-type tab header, with two fixed captions as its items and a description
 * view model built from localized label and description strings. That description view model is
 * unloaded together with the header.
 */
namespace lanleLor.SBus.ViewModels
{
    using System.Collections.Generic;

    using lanleLor.Base.ViewModels;

    using Localization;

    public class SBusTabHeaderViewModel : TabHeaderViewModelBase
    {
        private const string SBus1TabCaption = "S-Bus 1";
        private const string SBus3TabCaption = "S-Bus 3";
        private ViewModelBase _descriptionViewModel;

        public SBusTabHeaderViewModel()
        {
            this.DescriptionViewModel = new ConnectionTypeDescriptionViewModel(LocalizableStrings.Localized("SBusLabel"), LocalizableStrings.Localized("SBusDescription"));
            // The captions are fixed text and are not localized, unlike the description.
            this.Items = new List<string> {SBus1TabCaption, SBus3TabCaption};
        }

        public override void Unload()
        {
            // Unloads the description before the base class, so the child is released together
            // with its header.
            this.DescriptionViewModel.Unload();
            base.Unload();
        }

        public ViewModelBase DescriptionViewModel
        {
            get
            {
                return this._descriptionViewModel;
            }

            private set
            {
                if (Equals(this._descriptionViewModel, value))
                {
                    return;
                }

                this._descriptionViewModel = value;
                OnPropertyChanged(nameof(this.DescriptionViewModel));
            }
        }
    }
}
