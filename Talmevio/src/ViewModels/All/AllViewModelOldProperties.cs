/*
 * Drives the overview rows for older firmware from property dictionaries. Each IData's Read object
 * is treated as a name-to-value map and watched for property changes, and entry i feeds row i.
 * Each handled change is mapped to row content: the function name, localized Active/Inactive
 * captions, the brightness value and switch state, and the sensor value. All rows are initialized
 * without the newer properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using Extension.DALI.Utils;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.ValueConverters;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.ViewModels.All
{
    public class AllViewModelOldProperties : AllViewModelBase
    {
        private readonly IData[] _dataExt;
        private readonly IDictionary<string, object>[] _read;
        private readonly Func<object, string> _getFunctionName;

        public AllViewModelOldProperties(IEventAggregator eventAggregator, LightDeviceDescription description, DaliCommandsManager commandsManager, DataExtension dataExtension, IDispatcherService dispatcherService)
            : base(eventAggregator, description, commandsManager, dispatcherService)
        {
            _dataExt = dataExtension.DataExt;
            // Caches dictionary views of the same Read objects so OnRead can look up values by
            // property name.
            _read = _dataExt.Select(i => (IDictionary<string, object>)i.Read).ToArray();

            var functionValueConverter = new FunctionValueConverter();
            // Wraps the WPF value converter so a function code can be turned into its display name
            // outside a binding.
            _getFunctionName = f => functionValueConverter.Convert(f, null, null, null).ToString();

            Enumerable.Range(0, _dataExt.Length).ToList().ForEach(CreateEvents);

            Items.ForEach(i =>
            {
                i.Initialize(false);
            });
        }

        private void CreateEvents(int i)
        {
            ((INotifyPropertyChanged)_dataExt[i].Read).PropertyChanged += (sender, args) =>
            {
                OnRead(i, args.PropertyName);
            };

            // Fills the function column once at startup instead of waiting for the first change.
            OnRead(i, "CurrentFunction");
        }

        private void OnRead(int i, string propertyName)
        {
            // Handles only int values and ignores null or other types. CurrentFunction is read for
            // every handled property, so it must then hold a value convertible to a byte.
            if (_read[i][propertyName] == null || !(_read[i][propertyName] is int))
                return;
            var directionName = (byte)Convert.ChangeType(_read[i]["CurrentFunction"], TypeCode.Byte);

            switch (propertyName)
            {
                case "CurrentFunction":
                    Items[i].Function = _getFunctionName(directionName);
                    break;
                case "SlaveControl":
                    // Old firmware codes differ from the new ones: CurrentFunction 1 gives
                    // LightController the real caption and 2 gives Slave the real caption, while
                    // the other one gets the "-" placeholder.
                    Items[i].LightController.Caption = GetStatus((int)_read[i][propertyName], directionName, 1);
                    Items[i].Slave.Caption = GetStatus((int)_read[i][propertyName], directionName, 2);
                    break;
                case "StairControl":
                    // Staircase passes 0 for both function arguments, so its status is always
                    // mapped: 1 shows Active and 0 shows Inactive.
                    Items[i].Staircase.Caption = GetStaircaseStatus((int)_read[i][propertyName]);
                    break;
                case "BrightnessValue":
                    Items[i].BrightnessLevel.Value = (int)_read[i][propertyName];
                    // A brightness of 0 switches the row Off, and any other value switches it On.
                    Items[i].BrightnessLevel.Switch = (int)_read[i][propertyName] == 0 ? lanleLor.GUI.Controls.Status.Off : lanleLor.GUI.Controls.Status.On;
                    break;
                case "SensorValue":
                    Items[i].Sensor = _read[i][propertyName].ToString();
                    break;
            }
        }

        protected string GetStaircaseStatus(int status)
        {
            return GetStatus(status, 0, 0);
        }

        /// <summary>
        /// Returns a caption rather than a status value. Codes 0 and 1 give localized Inactive and
        /// Active, and any other code or a function mismatch gives the placeholder.
        /// </summary>
        protected string GetStatus(int status, int currentFunction, int expectedFunction)
        {
            if (currentFunction != expectedFunction)
                return InactiveStatus;

            switch (status)
            {
                case 0:
                    return (string)LocalizableStrings.Messages["Inactive"];
                case 1:
                    return (string)LocalizableStrings.Messages["Active"];
                default:
                    return InactiveStatus;
            }
        }
    }
}
