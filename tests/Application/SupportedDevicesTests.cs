/*
 * The supported-devices tab below its view: the groups its view model builds from the extensions
 * the program loads. The IP devices' group comes from the IP tab's view model, a WPF type, and is
 * not loaded here.
 */
using System.Linq;
using Autofac;
using lanleLor.Application.ViewModels;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism.Events;
using Xunit;

namespace Tests.Application
{
    public class SupportedDevicesTests
    {
        /// <summary>
        /// Every loaded extension appears under its product range with its product line; ranges
        /// an extension sets itself (FCA/S) keep their lines, and entering the tab again adds none.
        /// </summary>
        [Fact]
        public void EveryLoadedExtensionIsListedUnderItsProductRange_WithItsProductLine()
        {
            using (var program = new SimulatedProgram())
            {
                var viewModel = new SupportedDevicesViewModel(program.Presenter, program.Container.Resolve<IEventAggregator>(), program.Host,
                    new ISupportedDevicesContainer[0], null, program.ExtensionsManager);

                viewModel.Initialize(program.ExtensionsManager);
                viewModel.Initialize(program.ExtensionsManager);

                var ranges = Assert.Single(viewModel.SupportedDevices).SupportedDevicesCollection.ToList();
                foreach (var extension in program.ExtensionsManager.LoadedExtensions)
                {
                    var range = Assert.Single(ranges, r => r.Name == extension.GetProductRange(BrandingMode.DRAVEVIO));
                    Assert.Single(range.Products, p => p.Name == extension.GetProductLine(BrandingMode.DRAVEVIO));
                }
                Assert.All(program.ExtensionsManager.LoadedExtensions.Where(e => e.GetProductRange(BrandingMode.DRAVEVIO) == "FCA/S"),
                    fca => Assert.Equal(4, fca.DeviceBrandingData.ProductRange.Products.Count));
                Assert.Equal(new[] { "LR/S2.16.1", "LR/S4.16.1" }, ranges.Single(r => r.Name == "LR/S").Products.Select(p => p.Name));
                Assert.Contains(ranges, r => r.Name == "AE/S");
                Assert.Contains(ranges, r => r.Name == "WS/S");
            }
        }
    }
}
