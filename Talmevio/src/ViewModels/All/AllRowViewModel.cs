/*
 * Shows one light group as a table row, with its display labels, sensor text, visibility and five
 * child view models for the extra functions and brightness. Rows are built only through Get, which
 * sets the labels and creates the children, passing the row itself to each
 * AllAdditionalFunctionViewModel. SendCommand turns a toggle of one of those functions into an
 * activation command through the shared DaliCommandsManager. Initialize must follow Get to tell
 * every child whether the newer property set applies, and Unload releases the four function
 * children.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using Extension.DALI.Model;
using Extension.DALI.Utils;
using lanleLor.Base.ViewModels;
using lanleLor.GUI.Controls;
using lanleLor.GUI.Utils;
using lanleLor.Talmevio.Communication;

namespace lanleLor.Talmevio.ViewModels.All
{
    public class AllRowViewModel : ViewModelBase
    {
        private string _group;
        private string _function;
        private string _name;
        /// <summary>
        /// Holds the untrimmed group name, while Name may hold a shortened copy for display.
        /// </summary>
        private string _fullName;
        private string _sensor;
        private bool _isVisible;

        private AllAdditionalFunctionViewModel _lightController;
        private AllAdditionalFunctionViewModel _sequence;
        private AllAdditionalFunctionViewModel _staircase;
        private AllAdditionalFunctionViewModel _slave;
        private AllBrightnessLevelViewModel _brightnessLevel;
        /// <summary>
        /// Shared with the brightness child and used by SendCommand to send activation commands.
        /// </summary>
        private readonly DaliCommandsManager _commandsManager;

        public string FullName
        {
            get { return _fullName; }
            set
            {
                if (_fullName == value)
                    return;
                _fullName = value;
                OnPropertyChanged(() => FullName);
            }
        }

        public string Group
        {
            get { return _group; }
            set
            {
                if (_group == value)
                    return;
                _group = value;
                OnPropertyChanged(() => Group);
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;
                _name = value;
                OnPropertyChanged(() => Name);
            }
        }

        public string Function
        {
            get { return _function; }
            set
            {
                if (_function == value)
                    return;
                _function = value;
                OnPropertyChanged(() => Function);
            }
        }

        public string Sensor
        {
            get { return _sensor; }
            set
            {
                if (_sensor == value)
                    return;
                _sensor = value;
                OnPropertyChanged(() => Sensor);
            }
        }

        public AllAdditionalFunctionViewModel LightController
        {
            get { return _lightController; }
            set
            {
                if (_lightController == value)
                    return;
                _lightController = value;
                OnPropertyChanged(() => LightController);
            }
        }

        public AllAdditionalFunctionViewModel Sequence
        {
            get { return _sequence; }
            set
            {
                if (_sequence == value)
                    return;
                _sequence = value;
                OnPropertyChanged(() => Sequence);
            }
        }

        public AllAdditionalFunctionViewModel Staircase
        {
            get { return _staircase; }
            set
            {
                if (_staircase == value)
                    return;
                _staircase = value;
                OnPropertyChanged(() => Staircase);
            }
        }

        public AllAdditionalFunctionViewModel Slave
        {
            get { return _slave; }
            set
            {
                if (_slave == value)
                    return;
                _slave = value;
                OnPropertyChanged(() => Slave);
            }
        }

        public AllBrightnessLevelViewModel BrightnessLevel
        {
            get { return _brightnessLevel; }
            set
            {
                // Unlike the other setters, this one raises a change notification even when the
                // same instance is assigned again.
                _brightnessLevel = value;
                OnPropertyChanged(() => BrightnessLevel);
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible == value)
                    return;
                _isVisible = value;
                OnPropertyChanged(() => IsVisible);
            }
        }

        /// <summary>
        /// Private, so rows come only from Get. DALI rows start hidden until group membership data
        /// shows the group is in use, and other rows are visible from the start. Sensor shows "-"
        /// until a reading is assigned.
        /// </summary>
        private AllRowViewModel(DaliCommandsManager commandsManager, bool isDali)
        {
            _commandsManager = commandsManager;
            Sensor = "-";
            IsVisible = !isDali;
        }

        /// <summary>
        /// Builds a row for the zero-based group index id. For example, id 0 gives Name and
        /// FullName "G1", and GetGroupName gives Group "1" when the device has group names or "A"
        /// when it has none.
        /// </summary>
        public static AllRowViewModel Get(int id, DaliCommandsManager commandsManager, bool isDali, bool hasGroupName,
            bool hasLightController)
        {
            var autoName = "G" + (id + 1).ToString(CultureInfo.InvariantCulture);
            var item = new AllRowViewModel(commandsManager, isDali)
            {
                Group = GetGroupName(id, hasGroupName), 
                FullName = autoName, 
                Name = autoName
            };

            item.Sequence = new AllAdditionalFunctionViewModel(AdditionalFunction.Sequence, id, item, true);
            item.Slave = new AllAdditionalFunctionViewModel(AdditionalFunction.Slave, id, item, true);
            // Only the light-controller child gets hasLightController as its last argument, while
            // the other three children are passed true.
            item.LightController = new AllAdditionalFunctionViewModel(AdditionalFunction.LightController, id, item, hasLightController);
            item.Staircase = new AllAdditionalFunctionViewModel(AdditionalFunction.Staircase, id, item, true);
            item.BrightnessLevel = new AllBrightnessLevelViewModel(commandsManager, id);

            return item;
        }

        /// <summary>
        /// Returns letters when the device has no group names and numbers otherwise, so i = 2 gives
        /// "C" or "3". The letter form adds i to 'A', so for i above 25 it yields characters after
        /// 'Z'.
        /// </summary>
        private static string GetGroupName(int i, bool hasGroupName)
        {
            if (!hasGroupName)
                return ((Char)('A' + i)).ToString(CultureInfo.InvariantCulture);
            return (i + 1).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Passes areNewProperties unchanged to all four function children and the brightness
        /// child. The old-firmware screen passes false, and the new one passes a value derived from
        /// the firmware version.
        /// </summary>
        public void Initialize(bool areNewProperties)
        {
            LightController.AreNewPropertiesSupported(areNewProperties);
            Sequence.AreNewPropertiesSupported(areNewProperties);
            Slave.AreNewPropertiesSupported(areNewProperties);
            Staircase.AreNewPropertiesSupported(areNewProperties);
            BrightnessLevel.Initialize(areNewProperties);
        }

        /// <summary>
        /// Toggles a function. activate is false only when source is currently Activated, so an
        /// Activated function gets a deactivate command and any other status gets an activate
        /// command. Staircase has its own command, while the other three functions share
        /// KnxGroupFunctionActivate, which is called with only the flag and the group sent as a
        /// byte.
        /// </summary>
        public void SendCommand(int group, AllAdditionalFunctionViewModel source)
        {
            var activate = source.AdditionalFunctionStatus != AdditionalFunctionStatus.Activated;
            if (source.AdditionalFunction == AdditionalFunction.Staircase)
            {
                _commandsManager.KnxGroupStaircaseActivate(activate, (byte) group);
            }
            else
            {
                _commandsManager.KnxGroupFunctionActivate(activate, (byte) group);
            }
        }

        public override void Unload()
        {
            LightController.Unload();
            Sequence.Unload();
            Slave.Unload();
            Staircase.Unload();
        }
    }
}
