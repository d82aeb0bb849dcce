/*
 * Declares device-wide operations that take no channel index: model and request accessors, two
 * load-shedding reads that return raw bytes through callbacks, and commands for central switching,
 * all shutters, scenes and load shedding. Every command returns a bool, and positions, scene
 * numbers and the shedding stage are bytes, so each is limited to 0 to 255.
 */
namespace Extension.Elvotix.Communication.Services.Interfaces
{
    using System.Collections.Generic;

    using Extension.Elvotix.Communication.Services.Interfaces;

    using Extension.Elvotix.Communication.Model;
    using Extension.Elvotix.Communication.Model.Handle;

    using lanleLor.Base.Interfaces.Communication;

    public interface ISahDeviceService : IService
    {
        SahDevice GetSahDeviceParameters();

        IEnumerable<IOperationRequest> GetAllSahDeviceOperation();

        void GetLoadSheddingStage(System.Action<byte[]> responseAction);

        void GetLoadSheddingStageClient(System.Action<byte[]> responseAction);

        bool ChangeCentralCommandSwitchState(bool switchingState);

        bool MoveAllShutters(bool moveUp);

        bool StopMovingAllShutters();

        bool MoveShuttersToPosition(byte shutterPosition);

        bool AdjustSlatsPosition(byte slatsPosition);

        bool RecallScene(byte sceneNumber);

        bool StoreScene(byte sceneNumber);

        bool SetLoadShedding(byte selectedLoadSheddingStage);

        bool CheckIfDependencyIsEnabled(SahDeviceInputHandle sahDeviceInputHandle);
    }
}
