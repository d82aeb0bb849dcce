/*
 * Builds the multi-line tooltip text for groups and single addresses from localized message
 * templates. Both public address overloads end in one private builder. It writes a header made of
 * the caption, an optional bracketed name and a monitored/group-membership part, then adds a
 * switch-state line or a failures block depending on the lamp status. Lines are separated by the
 * platform newline, and each failures block starts after an empty line.
 */
using System.Text;
using Extension.DALI.Model;
using Extension.DALI.Localization;
using Extension.DALI.ViewModels;

namespace Extension.DALI.Utils
{
    internal static class DaliToolTip
    {
        /// <summary>
        /// Returns the group name, then the name in brackets when one is given, then the bracketed
        /// ballast count. A failures section follows only when lamp failures or lost ballasts are
        /// flagged. For example, group "G1" with no name and three ballasts gives "G1 (" plus the
        /// BallastsAssigned text formatted with 3, then ")".
        /// </summary>
        public static string CreateForGroup(string groupName, string name, int ballastsCount, bool hasLampFailures, bool hasLostBallasts)
        {
            var ballastAssigned = string.Format((string)LocalizableStrings.Messages["BallastAssigned"], 1);
            var ballastsAssigned = string.Format((string)LocalizableStrings.Messages["BallastsAssigned"], ballastsCount);
            var separator = System.Environment.NewLine;
            var result = new StringBuilder();

            // Both templates are formatted up front. The singular one is chosen only for exactly
            // one ballast, so a count of zero still gets the plural text.
            var element = ballastsCount == 1 ? ballastAssigned : ballastsAssigned;

            if (string.IsNullOrEmpty(name))
            {
                result.Append(groupName + " (" + element + ")");
            }
            else 
            { 
                result.Append(groupName + " (" + name + ") (" + element + ")");
            }

            // When both flags are set, the lost-ballast line comes before the lamp-failure line
            // under the shared Failures heading.
            if (hasLampFailures | hasLostBallasts)
            {
                result.AppendFormat("{0}{1}{2}", separator, separator, LocalizableStrings.Messages["Failures"]);

                if (hasLostBallasts)
                {
                    result.Append(separator + LocalizableStrings.Messages["SomeBallastsAreLostOrHaveNotTheExpectedDeviceType"]?.ToString());
                }

                if (hasLampFailures)
                {
                    result.Append(separator + LocalizableStrings.Messages["SomeBallastsHaveLampFailures"]?.ToString());
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// When the view model reads its name on demand, its Name reaches the private builder and
        /// appears in brackets after the caption. Otherwise the public overload is used, and it
        /// supplies no name.
        /// </summary>
        public static string CreateForAddress(DeviceAddressViewModel deviceAddressViewModel, int? groupsCount, int brightness, bool isOn)
        {
            if (deviceAddressViewModel.ReadNameOnDemand)
            {
                return CreateForAddress(deviceAddressViewModel.Caption, deviceAddressViewModel.Name, groupsCount, deviceAddressViewModel.LampStatus, deviceAddressViewModel.IsMonitored, isOn);
            }
            return CreateForAddress(deviceAddressViewModel.Caption, groupsCount, brightness, deviceAddressViewModel.LampStatus, deviceAddressViewModel.IsMonitored, isOn);
        }
        public static string CreateForAddress(string addressName, int? groupsCount, int brightness, LampStatus lampStatus, bool monitored, bool isOn)
        {
            return CreateForAddress(addressName, null, groupsCount, lampStatus, monitored, isOn);
        }

        #region private

        private static string CreateForAddress(string addressName, string name, int? groupsCount, LampStatus lampStatus, bool monitored, bool isOn)
        {
            var result = new StringBuilder();

            var separator = System.Environment.NewLine;
            // The name is dropped for an Unknown status even when one is given, and a null or
            // empty name adds nothing. The trailing space separates it from the following bracket
            // part.
            var ballastName = lampStatus != LampStatus.Unknown && !string.IsNullOrEmpty(name) ? "(" + name + ") " : string.Empty;
            var stateSwitch = isOn ? LocalizableStrings.Messages["On"].ToString() : LocalizableStrings.Messages["Off"].ToString();

            result.Append(addressName + " " +  ballastName + GetFirstLinePart(monitored, groupsCount));

            switch (lampStatus)
            {
                case LampStatus.Unknown:
                    return result.ToString();
                case LampStatus.On:
                case LampStatus.Off:
                    result.AppendFormat(separator + LocalizableStrings.Messages["StatusSwitch"]?.ToString(), stateSwitch);
                    break;
            }

            if (lampStatus == LampStatus.LampFailure || lampStatus == LampStatus.LostBallast)
            {
                result.AppendFormat($"{separator}{separator}{LocalizableStrings.Messages["Failures"]?.ToString()}");
            }

            if (lampStatus == LampStatus.LampFailure)
            {
                result.AppendFormat(separator + LocalizableStrings.Messages["BallastHasLampFailure"]?.ToString());
            }
            
            if (lampStatus == LampStatus.LostBallast)
            {
                result.AppendFormat(separator + LocalizableStrings.Messages["BallastIsLost"]?.ToString());
            }

            return result.ToString();
        }

        /// <summary>
        /// Returns one of four forms: empty when the address is neither monitored nor has a group
        /// count, only the Monitored text, only the group-membership text, or both joined by a
        /// comma. For example, monitored with a count of 2 gives "(" + Monitored + ", " +
        /// GroupMemberships formatted with 2 + ")".
        /// </summary>
        private static string GetFirstLinePart(bool monitored, int? groupsCount)
        {
            if (!monitored && !groupsCount.HasValue)
            {
                return string.Empty;
            }

            if (monitored && !groupsCount.HasValue)
            {
                return $"({LocalizableStrings.Messages["Monitored"]})";
            }

            if (!monitored)
            {
                return "(" + GetGroupsPart(groupsCount) + ")";
            }

            return $"({LocalizableStrings.Messages["Monitored"]}, {GetGroupsPart(groupsCount)})";
        }

        /// <summary>
        /// A null count gives an empty string. Exactly 1 selects the singular GroupMembership
        /// template, and any other value, including 0, selects the plural one.
        /// </summary>
        private static string GetGroupsPart(int? groupsCount)
        {
            if (!groupsCount.HasValue)
            {
                return string.Empty;
            }

            var groupsPart = string.Format((string)LocalizableStrings.Messages["GroupMemberships"], groupsCount.Value);
            var groupPart = string.Format((string)LocalizableStrings.Messages["GroupMembership"], groupsCount.Value);

            return groupsCount == 1 ? groupPart : groupsPart;
        }
        
        #endregion
    }
}
