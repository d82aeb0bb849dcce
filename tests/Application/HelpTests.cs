/*
 * Checks that HelpUtils, with the culture fixed to German, resolves help page names that contain a
 * {0} culture placeholder to files on disk. It falls back to the English page where no German one
 * exists and returns null for an unknown name.
 */
using System.Globalization;
using System.IO;
using Extension.DALI;
using Extension.LightDevices.Devices;
using Extension.Uds.Devices;
using lanleLor.Aes;
using lanleLor.Application.lanleLorObjects;
using lanleLor.Base.Interfaces;
using Xunit;

namespace Tests.Application
{
    public class HelpTests
    {
        private class GermanCulture : ICultureInformationProvider
        {
            public CultureInfo GetCurrentCultureInfo() => new CultureInfo("de-DE");
        }

        [Fact]
        public void APlugInsHelpPageIsFoundInItsOwnAssembly_InEnglishWhenTheCultureHasNone()
        {
            // This touches the type so its assembly is loaded before the lookup; the string itself
            // is discarded.
            typeof(AesExtension).ToString();
            var source = new HelpUtils(new GermanCulture()).GetHelpSource("lanleLor.AesDevice.Help.AesHelpGeneral_{0}.html");

            Assert.NotNull(source);
            Assert.EndsWith("AesHelpGeneral_en-US.html", source.LocalPath);
            Assert.True(File.Exists(source.LocalPath));
            // A name that no assembly holds yields null rather than an exception.
            Assert.Null(new HelpUtils(new GermanCulture()).GetHelpSource("lanleLor.Nowhere.Help_{0}.html"));
        }

        [Fact]
        public void TheLightControllersPages_AreFoundUnderTheNamesTheirTabsAskFor()
        {
            typeof(IUdsDevice).ToString();
            typeof(XLrsxDevice).ToString();
            var help = new HelpUtils(new GermanCulture());

            // the UD/S overview tab, the LR/S overview tab (in the DALI library) and an LR/S output tab
            Assert.EndsWith("UdsHelp_en-US.html", help.GetHelpSource("Extension.Uds.Help.UdsHelp_{0}.html")?.LocalPath);
            // This page lives in the DALI library, so its assembly is passed explicitly.
            Assert.EndsWith("DLRSHelp_all_en-US.html", help.GetHelpSource("Extension.DALI.Help.DLRSHelp_all_{0}.html", typeof(DlrsConsts).Assembly)?.LocalPath);
            Assert.EndsWith("DLRSHelp_G1-Gx-controller_en-US.html", help.GetHelpSource("Extension.LightDevices.Help.DLRSHelp_G1-Gx-controller_{0}.html")?.LocalPath);
        }
    }
}
