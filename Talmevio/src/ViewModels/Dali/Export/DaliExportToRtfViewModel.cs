/*
 * Produces the printable export as a WPF FlowDocument built from XAML text and saves it as plain
 * text or RTF. CreateFlowDocument concatenates fragments in order: output A's header, which opens
 * the root tag, output A's addresses and groups, and, for two outputs, output B's header and
 * addresses. It then closes the tag and parses the result. Table column widths are measured once
 * in the constructor from the localized labels and passed to the fragment builders as strings.
 * Save writes whatever FlowDocument holds, so CreateFlowDocument has to run first.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;
using DaliExportToRtfGroups = lanleLor.Talmevio.ViewModels.Dali.Export.DaliExportToRtfGroups;

namespace lanleLor.Talmevio.ViewModels.Dali.Export
{
    public class DaliExportToRtfViewModel : ViewModelBase
    {
        private readonly IMessageBoxService _messageBox;
        private readonly IList<DaliAddressesAndGroupsViewModel> _data;
        private readonly DaliDeviceParams _deviceParams;

        public const int TitleFontSize = 18;
        /// <summary>
        /// This is also the font size used in GetMaxLength to measure label widths.
        /// </summary>
        public const int RestTxtFontSize = 13;
        public static Thickness SpaceAfterTitle = new Thickness(0, 0, 0, 20);
        public static Thickness NameParagraphInfoTable = new Thickness(0, 0, 0, 0);
        public static Thickness BallastsNotAssigned = new Thickness(20, 0, 0, 0);
        public static Thickness ParagraphForGroupTable = new Thickness(20, 0, 0, 0);
        public static Thickness GroupTable = new Thickness(30, 0, 0, 0);

        private FlowDocument _flowDocument;
        private readonly string _addressGroupTableWidth;
        private readonly string _addressInfoTableWidth;
        private readonly string _groupInfoTableWidth;
        private readonly string _groupTableWidth;

        public FlowDocument FlowDocument
        {
            get { return _flowDocument; }
            set
            {
                _flowDocument = value;
                OnPropertyChanged(() => FlowDocument);
            }
        }

        public DaliExportToRtfViewModel(IList<DaliAddressesAndGroupsViewModel> data, DaliDeviceParams deviceParams, IMessageBoxService messageBox)
        {
            _data = data;
            _deviceParams = deviceParams;
            _messageBox = messageBox;

            // Each width fits the widest of the listed localized labels, so the columns follow the
            // current language.
            _addressGroupTableWidth = GetMaxLength(new[] { "GroupKNXNumber", "GroupKNXName" });
            _addressInfoTableWidth = GetMaxLength(new[] { "KNXNumber" });
            _groupInfoTableWidth = GetMaxLength(new[] { "KNXName" });
            _groupTableWidth = GetMaxLength(new[] { "BallastKNXNumber" });
        }

        public FlowDocument CreateFlowDocument()
        {
            // Only output A gets a groups section; output B adds just its header and its
            // addresses.
            var exportToRtfAddresses = new DaliExportToRtfAddresses(_data[0], _addressInfoTableWidth, _addressGroupTableWidth);
            var exportToRtfGroups = new DaliExportToRtfGroups(_data[0]);

            var stringBuilder = new StringBuilder();
            stringBuilder.Append(GetOutputHeader(0));
            stringBuilder.Append(exportToRtfAddresses.GetExport());
            stringBuilder.Append(exportToRtfGroups.Export(_groupInfoTableWidth, _groupTableWidth));

            if (_deviceParams.NumberOfOutputs == 2)
            {
                stringBuilder.Append(GetOutputHeader(1));
                var exportToRtfAddresses2 = new DaliExportToRtfAddresses(_data[1], _addressInfoTableWidth, _addressGroupTableWidth);
                stringBuilder.Append(exportToRtfAddresses2.GetExport());
            }

            // The root element was opened by GetOutputHeader(0), so its closing tag is appended
            // here. Any fragment that is not well-formed XAML makes Parse throw.
            FlowDocument = (FlowDocument)XamlReader.Parse(stringBuilder + "</FlowDocument>");
            return FlowDocument;
        }

        public void Save(string filename, string dataFormat)
        {
            try
            {
                // FileMode.Create overwrites an existing file of the same name.
                using (var fileStream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite))
                {
                    // The whole document range is saved in the requested DataFormats format, such
                    // as Text or Rtf.
                    var range = new TextRange(FlowDocument.ContentStart, FlowDocument.ContentEnd);
                    range.Save(fileStream, dataFormat);
                }
            }
            catch (IOException e)
            {
                // I/O failures are shown in a message box instead of propagating; other exception
                // types are not caught here.
                _messageBox.ShowError(e.Message, string.Empty, true);
            }

        }

        /// <summary>
        /// Only output 0 emits the opening FlowDocument tag with Arial and the WPF presentation
        /// namespace, so the output 0 header must come first in the text.
        /// </summary>
        private static StringBuilder GetOutputHeader(int output)
        {
            var stringBuilder = new StringBuilder();
            if (output == 0)
            {
                stringBuilder.Append(@"<FlowDocument FontFamily=""Arial"" xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"">");
            }
            stringBuilder.Append($@"<Paragraph Margin=""{SpaceAfterTitle}"" FontWeight=""Bold"" FontSize=""{TitleFontSize}"">{LocalizableStrings.Messages["Output"]}");
            // The Run with xml:space set to preserve keeps the spaces around the number. 65 +
            // output is the character code of 'A', so output 1 gives "B" and the title reads
            // Output 1 "B".
            stringBuilder.Append(@"<Run xml:space=""preserve""> " + output.ToString(CultureInfo.InvariantCulture) + @" </Run>" + @"""" + ((char)(65 + output)).ToString(CultureInfo.InvariantCulture) + @"""" + "</Paragraph>");

            return stringBuilder;
        }

        /// <summary>
        /// Measures each localized label with FormattedText at RestTxtFontSize and returns the
        /// widest width plus 15, as an invariant-culture string suitable for a XAML attribute. An
        /// empty key list would make Max throw.
        /// </summary>
        private static string GetMaxLength(IEnumerable<string> keys)
        {
            var fontFamily = new FontFamily("Arial");
            var typeFaces = fontFamily.GetTypefaces();
            // The measuring typeface takes the style, weight and stretch of Arial's first listed
            // typeface.
            var fontStyle = typeFaces.First().Style;
            var typeface = new Typeface(
                fontFamily: fontFamily,
                style: fontStyle,
                weight: typeFaces.First().Weight,
                stretch: typeFaces.First().Stretch);

            var maxWidth = keys
                    .Select(i => (string) LocalizableStrings.Messages[i])
                    .Max(i => new FormattedText(i, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, RestTxtFontSize, Brushes.Black).Width)
                + 15;
            return maxWidth.ToString(CultureInfo.InvariantCulture);
        }
    }
}
