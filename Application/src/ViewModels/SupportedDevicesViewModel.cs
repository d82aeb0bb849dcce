/*
 * Builds the list of supported device groups shown in this tab. The first group is labelled with
 * the localized "ShowSupportedDevices" text and collects product ranges from loaded extensions.
 * Groups from each injected container are either appended or merged into an existing group with
 * the same name. Each time the tab is entered, help is shown, the update button is disabled and
 * the list is merged again, so ranges and products already present are not duplicated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Application.ViewModels
{
    [PriorityOfDisplayAttribute(5)]
    public class SupportedDevicesViewModel: UpdatesTabViewModelBase, ISupportedDevicesViewModel, IConnectionTypeViewModel
    {
        readonly IHelpDisplayer _helpDisplayer;
        readonly IUpdateButtonController _updateButtonController;
        readonly IEnumerable<ISupportedDevicesContainer> _supportedDevicesContainers;
        readonly IExtensionsManager _extensionsManager;
        public ICommand BackCommand { get; }
        public List<SupportedDevices> SupportedDevices { get; }

        public string UpdateCommandCaption { get; }

        public SupportedDevicesViewModel(IUIPresenter uiPresenter, IEventAggregator eventAggregator, IHelpDisplayer helpDisplayer, 
                                         IEnumerable<ISupportedDevicesContainer> supportedDevicesProviders, IUpdateButtonController updateButtonController,
                                         IExtensionsManager extensionsManager)
            :base(eventAggregator)
        {
            IsEnabled = true;
            TabHeader = new SupportedDevicesHeaderViewModel();
            _helpDisplayer = helpDisplayer;
            _updateButtonController = updateButtonController;
            _supportedDevicesContainers = supportedDevicesProviders;
            _extensionsManager = extensionsManager;
            // Index 0 is reserved for the extension-supplied group, and Initialize and OnTabEnter
            // rely on it existing before any container group is added.
            SupportedDevices = new List<SupportedDevices> { new SupportedDevices { Name = LocalizableStrings.Instance.GetString("ShowSupportedDevices") } };

            BackCommand = new DelegateBasedCommand(() => uiPresenter.Back());
            this.DescriptionViewModel = new ConnectionTypeDescriptionViewModel(LocalizableStrings.Instance.GetString("SupportedDevicesLabel"),
                                        LocalizableStrings.Instance.GetString("SupportedDevicesDescription"));

            SetupTabActivity(eventAggregator);
            UpdateCommandCaption = LocalizableStrings.Instance.GetString("Update");
        }

        /// <summary>
        /// A null or empty range is ignored. A range with a new name is added whole. A range whose
        /// Name matches an existing one only contributes the products that range lacks, using
        /// Contains equality; e.g. existing A{p1,p2} plus incoming A{p2,p3} gives A{p1,p2,p3}.
        /// </summary>
        private static void AddOrMergeDevices(ProductRange productRange, SupportedDevices supportedDevices)
        {
            if (productRange == null || productRange.Products.Count == 0)
            {
                return;
            }
            var range = supportedDevices.SupportedDevicesCollection.FirstOrDefault(p => p.Name == productRange.Name);
            if (range == null)
            {
                supportedDevices.AddProductRange(productRange);
            }
            else
            {
                foreach (var product in productRange.Products.ToArray())//enumerate over a copy of the collection because we could modify it
                {
                    if (!range.Products.Contains(product))
                        range.Products.Add(product);
                }
            }
        }

        public override void OnTabEnter()
        {
            base.OnTabEnter();
            // The help resource name carries the current UI culture name, e.g.
            // HelpSupportedDevices_de-DE.html, and is looked up in this assembly.
            SafeHelpDisplay(_helpDisplayer, string.Format("lanleLor.Application.Help.HelpSupportedDevices_{0}.html", Thread.CurrentThread.CurrentUICulture), GetType().Assembly);
            // This tab has nothing to update, so the shared update button is disabled while it is
            // shown.
            _updateButtonController.DisableUpdateButton();

            // Runs on every tab entry, so the merge rules are what keep repeated entries from
            // piling up.
            Initialize(_extensionsManager);
        }

        /// <summary>
        /// Extensions are visited in device-name order and all feed group 0, and a null
        /// LoadedExtensions skips that step. Each container group is then added if its name is new,
        /// or its ranges are merged into the group with that name, which can be group 0 itself.
        /// </summary>
        public void Initialize(IExtensionsManager extensionsManager)
        {
            if (extensionsManager.LoadedExtensions != null)
            {
                foreach (var extension in extensionsManager.LoadedExtensions.OrderBy(extension => extension.DeviceInfo.DeviceName))
                {
                    AddOrMergeDevices(extension.DeviceBrandingData.ProductRange, SupportedDevices[0]);
                }
            }
            foreach (var supportedDevicesContainer in _supportedDevicesContainers)
            {
                foreach (var supportedDevice in supportedDevicesContainer.GetSupportedDevices())
                {
                    var supportedDevices = SupportedDevices.FirstOrDefault(s => s.Name == supportedDevice.Name);
                    if (supportedDevices == null)
                    {
                        SupportedDevices.Add(supportedDevice);
                    }
                    else
                    {
                        foreach (var productRange in supportedDevice.SupportedDevicesCollection)
                        {
                            AddOrMergeDevices(productRange, supportedDevices);
                        }
                    }
                }
            }

            // Only group 0 is sorted, so groups added from containers keep the order they were
            // provided in.
            SupportedDevices[0].OrderByName();
        }

        public ViewModelBase DescriptionViewModel { get; }
    }
}
