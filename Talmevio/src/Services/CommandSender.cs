/*
 * Sends one-off write commands to the gateway: switching a slave or staircase function, setting
 * brightness, burn-in on or off, slave search and emergency tests. Switch, burn-in and brightness
 * commands are built here as byte messages. Each is written to the PropertyNumber/ObjectNumber
 * pair with immediate execution. Search and emergency-test properties come from a
 * PropertiesGenerator made from the description passed to Initialize. Each command gets a readable
 * name made of the action, channel, item and function.
 */
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.Talmevio.ExtensionMethods;

namespace lanleLor.Talmevio.Services
{
    class CommandSender:ICommandSender
    {
        /// <summary>
        /// Every message built in this class starts with Command and is written to the same
        /// PropertyNumber and ObjectNumber.
        /// </summary>
        private const byte Command = 0x08;
        private const byte PropertyNumber = 201;
        private const byte ObjectNumber = 7;

        private readonly ICommunicationControllerService _communicationControllerService;
        /// <summary>
        /// This is used only by SearchSlaves and TriggerEmergencyTest, so Initialize must be called
        /// before either of them.
        /// </summary>
        private LightDeviceDescription _lightDeviceDescription;

        public CommandSender(ICommunicationControllerService communicationControllerService)
        {
            _communicationControllerService = communicationControllerService;
        }

        public void Initialize(LightDeviceDescription lightDeviceDescription)
        {
            _lightDeviceDescription = lightDeviceDescription;
        }

        private void SwitchFunction(byte channel, byte number, GroupOrDevice groupOrDevice, bool value, 
                                    string functionName, byte functionCommand)
        {
            IBuilder builder = new PropertyBasedBuilder();

            // The name is built before the group flag is added to number, so it shows the plain
            // item number. For example, channel 2, group 5, value true and "Staircase" give
            // "ActivateCh2Group5Staircase".
            var debuggingPropertyName = value
                                ? string.Format("ActivateCh{0}{1}{2}{3}", channel, groupOrDevice, number, functionName)
                                : string.Format("DeactivateCh{0}{1}{2}{3}", channel, groupOrDevice, number, functionName);

            if(groupOrDevice==GroupOrDevice.Group)
            {
                // Groups are marked by setting bit 7. For example, group 5 is sent as 0x85. Device
                // numbers are sent unchanged.
                number = (byte) (number | 0x80);
            }
            // The message is 10 bytes: Command, the function's command byte, channel, item with its
            // group flag, 1 or 0 for on or off, then six zero bytes.
            var message = new byte[] {Command, functionCommand, channel, number, value ? (byte) 1 : (byte) 0, 0, 0, 0, 0, 0};

            var deviceInfoProperty = builder
                .WriteProperty(PropertyNumber,ObjectNumber,message)
                .Build(debuggingPropertyName, ExecutionMode.Immediately);

            _communicationControllerService.ControllerInstance.WriteProperty(deviceInfoProperty);
        }

        public void SwitchSlaveFunction(byte channel, byte number, GroupOrDevice groupOrDevice, bool value)
        {
            // Slave switching sends the function control command (0xb4) and staircase switching
            // the staircase control command (0xb5); the rest of the message is the same.
            SwitchFunction(channel, number, groupOrDevice, value, "Slave", 0xb4);
        }

        public void SwitchStaircase(byte channel, byte number, GroupOrDevice groupOrDevice, bool value)
        {
            SwitchFunction(channel,number,groupOrDevice,value,"Staircase", 0xb5);
        }

        public void SetBrightness(byte channel, byte itemNumber, byte brightness, ItemType itemType)
        {
            _communicationControllerService.ControllerInstance.WriteProperty(CreateSetBrightnessProperty(channel, itemNumber, itemType,brightness));
        } 

        public void ActivateBurnIn(byte channel, byte itemNumber, GroupOrDevice groupOrDevice)
        {
            _communicationControllerService.ControllerInstance.WriteProperty(CreateDeOrActivateBurnIn(channel, itemNumber, groupOrDevice,true));
        }

        public void DeactivateBurnIn(byte channel, byte itemNumber, GroupOrDevice groupOrDevice)
        {
            _communicationControllerService.ControllerInstance.WriteProperty(CreateDeOrActivateBurnIn(channel, itemNumber, groupOrDevice, false));
        }

        public void SearchSlaves(byte channel, bool setOrClear)
        {
            // A new generator is built from the stored description on each call.
            var generator = new PropertiesGenerator(_lightDeviceDescription);
            _communicationControllerService.ControllerInstance.WriteProperty(generator.CreateSearchSlavesProperty(channel, setOrClear));
        }

        public void TriggerEmergencyTest(byte channel, byte device, EmergencyTestTypes emergencyTestType)
        {
            var generator = new PropertiesGenerator(_lightDeviceDescription);
            _communicationControllerService.ControllerInstance.WriteProperty(
                generator.CreateTriggerEmergencyTest(channel, device, emergencyTestType));
        }

        private DeviceInfoProperty CreateDeOrActivateBurnIn(byte channel, byte itemNumber, GroupOrDevice groupOrDevice, bool activateOrDeactivate)
        {
            IBuilder builder = new PropertyBasedBuilder();

            var itemType = groupOrDevice == GroupOrDevice.Group
                               ? "Group"
                               : "Slave";

            var activationType = activateOrDeactivate ? "Activate" : "Deactivate";

            // The name uses itemNumber before the flag is added below. For example, activating
            // slave 3 on channel 1 gives "ActivateCh1Slave3BurnIn".
            var property = string.Format("{0}Ch{1}{2}{3}BurnIn", activationType, channel, itemType,
                                          itemNumber);

            var activation = activateOrDeactivate ? (byte) 0x01 : (byte) 0x00;

            // The cast binds before the shift, so the enum's numeric value of GroupOrDevice is
            // moved into bit 7 and ORed into the item number.
            itemNumber = (byte) (itemNumber | (byte) groupOrDevice << 7);

            byte[] message = new byte[] {Command, 0xbf, channel, itemNumber, activation,0x00,0x00,0x00,0x00,0x00};

            return builder
                .WriteProperty(PropertyNumber, // property id
                               ObjectNumber, // object number
                               message)
                .Build(property, ExecutionMode.Immediately);
            
        }

        private DeviceInfoProperty CreateSetBrightnessProperty(byte channel, byte itemNumber, ItemType itemType, byte brightness)
        {
            IBuilder builder = new PropertyBasedBuilder();

            // Brightness tells group from device by the command byte rather than by bit 7 of the
            // item number.
            var commandByte = itemType.IsGroup() ? (byte) 0x99 : (byte) 0x85;

            var property = string.Format("SetBrightnessOnCh{0}{1}{2}To{3}",
                                          channel,itemType,itemNumber,brightness);

            // This message has only five bytes, with no zero padding, and itemNumber is sent
            // without a group flag.
            var message = new[] {Command, commandByte, channel, itemNumber, brightness};
            return builder
                .WriteProperty(PropertyNumber, // property id
                               ObjectNumber, // object number
                               message)
                .Build(property, ExecutionMode.Immediately); 
          
        }

        }
}
