/*
 * Declares per-channel logic and threshold operations: model and request accessors, a
 * channel-parameters event, a completeness check, raw-byte callback reads, input flag setters and
 * eleven numbered threshold blocks. Each block has an input-value setter that returns bool and
 * upper and lower setters that return void, and all three members of a block share one numeric
 * type. That type changes from block to block: byte for 1 and 2, ushort for 3 and 4, int for 5, 6
 * and 9, float for 7 and 8, and uint for 10 and 11.
 */
namespace Extension.Elvotix.Communication.Services.Interfaces
{
    using System;
    using System.Collections.Generic;

    using Extension.Elvotix.Communication.Responses.Parameters;
    using Extension.Elvotix.Communication.Services.Interfaces;

    using Extension.Elvotix.Communication.Model;

    using lanleLor.Base.Interfaces.Communication;

    public interface ISahLogicService : IService
    {
        event EventHandler<ReadAllChannelParametersArgs> ChannelParametersEvent;

        IEnumerable<SahLogic> GetAllSahLogicParameters();

        IEnumerable<NecessarySahLogic> GetAllNecessarySahLogicParameters();

        SahLogic GetSahLogicParameters(ushort channelIndex);

        IEnumerable<IOperationRequest> GetAllSahLogicParametersOperation(ushort channelIndex);

        IEnumerable<IOperationRequest> GetAllNecessarySahLogicParametersOperation();

        bool HasAllParameters(ushort channelIndex);

        void GetUpperThreshold(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetLowerThreshold(ushort channelIndex, System.Action<byte[]> responseAction);

        bool SetInputA(ushort channelIndex, bool inputA);

        bool SetInputB(ushort channelIndex, bool inputB);

        bool SetInputInvert(ushort channelIndex, bool inputinvert);

        /// <summary>
        /// Byte parameters accept 0 to 255; a larger int must be cast, and unchecked (byte)300
        /// becomes 44, so range checks belong before the call.
        /// </summary>
        bool ChangeThreshold1InputValue(ushort channelIndex, byte inputValue);

        void ChangeThreshold1UpperThreshold(ushort channelIndex, byte inputValue);

        void ChangeThreshold1LowerThreshold(ushort channelIndex, byte inputValue);

        bool ChangeThreshold2InputValue(ushort channelIndex, byte inputValue);

        void ChangeThreshold2UpperThreshold(ushort channelIndex, byte inputValue);

        void ChangeThreshold2LowerThreshold(ushort channelIndex, byte inputValue);

        /// <summary>
        /// ushort covers 0 to 65535 and allows no negative values.
        /// </summary>
        bool ChangeThreshold3InputValue(ushort channelIndex, ushort inputValue);

        void ChangeThreshold3UpperThreshold(ushort channelIndex, ushort upperThreshold);

        void ChangeThreshold3LowerThreshold(ushort channelIndex, ushort lowerThreshold);

        bool ChangeThreshold4InputValue(ushort channelIndex, ushort inputValue);

        void ChangeThreshold4UpperThreshold(ushort channelIndex, ushort upperThreshold);

        void ChangeThreshold4LowerThreshold(ushort channelIndex, ushort lowerThreshold);

        /// <summary>
        /// Blocks 5, 6 and 9 use signed int, the only integral blocks that accept negative values.
        /// </summary>
        bool ChangeThreshold5InputValue(ushort channelIndex, int inputValue);

        void ChangeThreshold5UpperThreshold(ushort channelIndex, int upperThreshold);

        void ChangeThreshold5LowerThreshold(ushort channelIndex, int lowerThreshold);

        bool ChangeThreshold6InputValue(ushort channelIndex, int inputValue);

        void ChangeThreshold6UpperThreshold(ushort channelIndex, int upperThreshold);

        void ChangeThreshold6LowerThreshold(ushort channelIndex, int lowerThreshold);

        /// <summary>
        /// The float blocks accept fractional and negative values, and NaN and infinities too,
        /// since the signature places no limit on them.
        /// </summary>
        bool ChangeThreshold7InputValue(ushort channelIndex, float inputValue);

        void ChangeThreshold7UpperThreshold(ushort channelIndex, float upperThreshold);

        void ChangeThreshold7LowerThreshold(ushort channelIndex, float lowerThreshold);

        bool ChangeThreshold8InputValue(ushort channelIndex, float inputValue);

        void ChangeThreshold8UpperThreshold(ushort channelIndex, float upperThreshold);

        void ChangeThreshold8LowerThreshold(ushort channelIndex, float lowerThreshold);

        bool ChangeThreshold9InputValue(ushort channelIndex, int inputValue);

        void ChangeThreshold9UpperThreshold(ushort channelIndex, int upperThreshold);

        void ChangeThreshold9LowerThreshold(ushort channelIndex, int lowerThreshold);

        /// <summary>
        /// uint reaches 4294967295 but allows no negative values; a negative int cast to uint
        /// wraps, so -1 becomes 4294967295.
        /// </summary>
        bool ChangeThreshold10InputValue(ushort channelIndex, uint inputValue);

        void ChangeThreshold10UpperThreshold(ushort channelIndex, uint upperThreshold);

        void ChangeThreshold10LowerThreshold(ushort channelIndex, uint lowerThreshold);

        bool ChangeThreshold11InputValue(ushort channelIndex, uint inputValue);

        void ChangeThreshold11UpperThreshold(ushort channelIndex, uint upperThreshold);

        void ChangeThreshold11LowerThreshold(ushort channelIndex, uint lowerThreshold);

        /// <summary>
        /// Like the threshold reads above, the status reads hand raw bytes to the callback.
        /// </summary>
        void GetLogicStatus(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetLogicInvertStatus(ushort channelIndex, System.Action<byte[]> responseAction);

        void GetLogicStatusThreshold(ushort channelIndex, System.Action<byte[]> responseAction);
    }
}
