/*
 * Represents the tab for a deactivated output, adding only a caption to the shared output tab
 * base.
 */
using System;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model;
using lanleLor.Utils;

namespace Extension.Elvotix.ViewModels
{
    public class DeactivatedOutputTab : OutputTabBase
    {
        public DeactivatedOutputTab(SasDevice device, byte outputIndex, OutputConfiguration outputConfignration) : base(device, outputIndex, outputConfignration)
        {
            // The caption has the form "<letter> - <Deactivated text>", with the letter taken from
            // 'A' passed through Offset with outputIndex.
            Caption = string.Format("{0} - {1}",
                Convert.ToChar('A').Offset(outputIndex),
                LocalizableStrings.Messages["Deactivated"].ToString());
        }
    }
}
