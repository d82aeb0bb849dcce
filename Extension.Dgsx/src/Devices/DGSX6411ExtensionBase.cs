/*
 * Shared base for both gateway models: it registers the overview resources, stores the device type
 * and supplies the property-list loading that the models call. Initialize runs the inherited setup
 * first, then builds the localized application name and copies it into the branding and read data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Help;
using lanleLor.Base.Serialization.Infrastructure.Converters;
using lanleLor.Talmevio;
using lanleLor.GUI.Utils;
using lanleLor.Base.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.ViewModels;

namespace Extension.Dgsx.Devices
{
    public abstract class DGSX6411ExtensionBase : DaliExtensionBase
    {
        /// <summary>
        /// Runs once, before the first model of either kind is created, so the overview resources
        /// are available to every instance.
        /// </summary>
        static DGSX6411ExtensionBase()
        {
            ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.LightDevices;component/Views/All/DgsxOverview.xaml");
        }

        public ushort DeviceType { get; }

        public int NumberOfDaliOutputs { get; protected set; }

        protected void LoadDeviceInfo(bool hasLightController, bool hasDali, int numberOfOutputs)
        {
            DeviceInfoExtension.Append(DeviceInfo,
                                                 DeviceInfoExtension.LoadDeviceInfo("Extension.Dgsx.DGSX.knxml", typeof(DGSX6411ExtensionBase)));

            // Properties with object id 5 are renumbered to 7 in place; afterwards every property,
            // appended ones included, is marked to skip reading on connection initialisation.
            foreach (var prop in DeviceInfo.Properties.Where(d => d.ObjectId == 5))
            {
                prop.ObjectId = 7;
            }

            var myList = new List<DeviceInfoProperty>(DeviceInfo.Properties);

            foreach (var prop in myList)
            {
                prop.ReadOnConnectionInit = false;
            }

            DeviceInfo.Properties = myList.ToArray();
        }

        public override Uri GetHelpUri()
        {
            return HelpUtils.GetHelpSource($"Extension.DALI.Help.DgsxHelp_General_{{0}}.mht", typeof(DaliChannelViewModelBase).Assembly);
        }

        protected DGSX6411ExtensionBase(IBranding branding, ushort deviceType, byte numberOfChannels, string simulatedDeviceResourceName)
           : base(branding, deviceType, numberOfChannels, simulatedDeviceResourceName)
        {
            ReadRefreshablePropertiesOnStart = false;
            DeviceType = deviceType;
        }

        public override void Initialize(lanleLorContext lanleLorObjects)
        {
            base.Initialize(lanleLorObjects);

            var version = GetApplicationVersion();
            // For example, device type 0xa09a with Com branding gives the key
            // 0xA09A_ApplicationNameCom, whose localized text gets the version in place of its
            // first placeholder.
            var name = $"0x{DeviceType.ToString("X2").ToUpper()}_ApplicationName{Branding.CurrentBranding}" ;

            DeviceBrandingData.ApplicationName = string.Format((string)LocalizableStrings.Messages[name], version);

            _commonData.Read.ApplicationName = DeviceBrandingData.ApplicationName;
        }
    }
}
