/*
 * Receives a device reply tagged with its service, function code and raw bytes.
 */
using System.Collections.Generic;
using Extension.Lorvivia.Model;

namespace Extension.Lorvivia.Interfaces
{
    public interface IResponseDispatcher
    {
        void HandleResponse(Model.Service service, byte function, IEnumerable<byte> rawData);
    }
}
