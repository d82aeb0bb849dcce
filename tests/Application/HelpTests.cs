using System.Globalization;
using System.IO;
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
            typeof(AesExtension).ToString();
            var source = new HelpUtils(new GermanCulture()).GetHelpSource("lanleLor.AesDevice.Help.AesHelpGeneral_{0}.html");

            Assert.NotNull(source);
            Assert.EndsWith("AesHelpGeneral_en-US.html", source.LocalPath);
            Assert.True(File.Exists(source.LocalPath));
            Assert.Null(new HelpUtils(new GermanCulture()).GetHelpSource("lanleLor.Nowhere.Help_{0}.html"));
        }
    }
}
