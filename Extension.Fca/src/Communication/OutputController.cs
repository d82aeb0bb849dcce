/*
 * Drives the relay outputs of the fan coil actuator by writing command bytes to the ControlCommand
 * property of object 6. Single commands go through ControllerBase.Execute as a three-byte payload:
 * output index, command ID, then command data. Opening and closing instead build an
 * OperateOnOutputOperation holding three telegrams, which are sent in order: the bare output
 * index, a lock command, then the switch command.
 */
using System;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Commands;
using lanleLor.Communication.Interfaces;
using lanleLor.Communication.Operations;
using lanleLor.Communication;
using lanleLor.Fca.Communication.Operations;
using lanleLor.Fca.Model;
using lanleLor.Base;
using OperationRequest = lanleLor.Communication.Operations.OperationRequest;

namespace lanleLor.Fca.Communication
{
    internal class OutputController : ControllerBase, IOutputController
    {
        /// <summary>
        /// Object that receives every output command; SetChannelAndReadOutputParameter addresses
        /// the same object 6.
        /// </summary>
        private const byte ObjectIdx = 6;
        private const byte CMD_OutSwitch = 1;    /* Command ID to switch a single output  */
        private const byte CMD_OutLock = 2;      /* Command ID to lock or release an output */
        /// <summary>
        /// Data bytes for CMD_OutSwitch: 0 opens, 1 closes, 2 toggles the contact.
        /// </summary>
        private const byte OpenContactCommandData = 0;
        private const byte CloseContactCommandData = 1;
        private const byte ToggleContanctCommandData = 2;
        /// <summary>
        /// Data bytes for CMD_OutLock: 0 releases, 1 locks.
        /// </summary>
        private const byte ReleaseOutputCommandData = 0;
        private const byte LockOutputCommandData = 1;

 
        public OutputController(ICommunicationService communicationService)
            : base(communicationService)
        {
        }

        /// <summary>
        /// Locks the output.
        /// </summary>
        public void LockOutput(byte outputIndex)
        {
            // For output 3 the payload is {3, 2, 1}; Execute sizes the property to its 3 elements.
            var data = new byte[] { outputIndex, CMD_OutLock, LockOutputCommandData };
            Execute(data, ObjectIdx);
        }

        /// <summary>
        /// Releases the output.
        /// </summary>
        public void ReleaseOutput(byte outputIndex)
        {
            var data = new byte[] { outputIndex, CMD_OutLock, ReleaseOutputCommandData };
            Execute(data, ObjectIdx);
        }

        /// <summary>
        /// Toggles the contact of the output.
        /// </summary>
        public void ToggleContact(byte outputIndex)
        {
            // For output 3 the payload is {3, 1, 2}.
            var data = new byte[] { outputIndex, CMD_OutSwitch, ToggleContanctCommandData };
            Execute(data, ObjectIdx);
        }

        /// <summary>
        /// Selects and locks the output, then opens its contact.
        /// </summary>
        public void OpenContact(byte outputIndex)
        {
            IOperation relayOperation;
            // The element counts 1, 3 and 3 match the payload lengths; for output 2 the telegrams
            // are {2}, {2, 2, 1} and {2, 1, 0}.
            relayOperation = new OperateOnOutputOperation(new[]
            {
                new Tuple<DeviceInfoProperty, byte[]>(CreateExecuteCommandProperty(ObjectIdx, 1), GetSetOutputCommand(outputIndex)),
                new Tuple<DeviceInfoProperty, byte[]>(CreateExecuteCommandProperty(ObjectIdx, 3),GetLockCommand(outputIndex)),
                new Tuple<DeviceInfoProperty, byte[]>(CreateExecuteCommandProperty(ObjectIdx, 3),GetOpenCommand(outputIndex))
            });

            // Running the telegrams as one operation makes OperateOnOutputOperation send each one
            // only after the previous write has been waited on.
            CommunicationService.ExecuteOperation(relayOperation);
        }
        /// <summary>
        /// Selects and locks the output, then closes its contact.
        /// </summary>
        public void CloseContact(byte outputIndex)
        {
            IOperation relayOperation;
            // Same sequence as OpenContact except that the last telegram carries data byte 1; for
            // output 2 it is {2, 1, 1}.
            relayOperation = new OperateOnOutputOperation(new[]
            {
                new Tuple<DeviceInfoProperty, byte[]>(CreateExecuteCommandProperty(ObjectIdx, 1), GetSetOutputCommand(outputIndex)),
                new Tuple<DeviceInfoProperty, byte[]>(CreateExecuteCommandProperty(ObjectIdx, 3),GetLockCommand(outputIndex)),
                new Tuple<DeviceInfoProperty, byte[]>(CreateExecuteCommandProperty(ObjectIdx, 3),GetCloseCommand(outputIndex))
            });

            CommunicationService.ExecuteOperation(relayOperation);


        }

        private byte[] GetOpenCommand(byte outputIndex)
        {
            return new[] { outputIndex, CMD_OutSwitch, OpenContactCommandData };
        }

        private byte[] GetCloseCommand(byte outputIndex)
        {
            return new[] { outputIndex, CMD_OutSwitch, CloseContactCommandData };
        }

        /// <summary>
        /// One-byte payload holding just the index, sent with an element count of 1.
        /// </summary>
        private byte[] GetSetOutputCommand(byte outputIndex)
        {
            return new[] { outputIndex };
        }
        private byte[] GetLockCommand(byte outputIndex)
        {
            return new[] { outputIndex, CMD_OutLock, LockOutputCommandData };
        }
    }
}
