/*
 * Contract for queuing the device reads behind the general and control property pages.
 */
using System;

namespace Extension.Lorvivia.Communication
{
    public interface ILorviviaCommunicationController
    {
        void EnableGeneralPageProperties(bool scheduleRemoteNameReading, Action<byte[]> remoteNameReadAction);
        void EnableControlProperties();
    }
}
