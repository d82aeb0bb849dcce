/*
 * Holds one channel number and a copy of a received byte frame, and lazily decodes that frame into
 * a list of used device ids and a list of per-device used flags, both through Response. A decoded
 * list is cached in its field on first access and returned on every later access. Frames shorter
 * than 10 bytes never reach Response and are not cached. The constructor turns null data into an
 * empty array, so RawData is never null.
 */
using Extension.DALI.Communication;
using Extension.DALI.Model;
using System.Collections.Generic;
using System.Linq;

namespace Extension.DALI.Communication
{
    public class CommunicationEvent
    {
        private readonly byte[] _rawData;
        /// <summary>
        /// Both caches stay null until a frame of at least 10 bytes has been decoded once.
        /// </summary>
        private List<int> _usedDevicesIds = null;
        private List<bool> _usedDevices = null;

        public byte[] RawData => _rawData;
        public byte Channel { get; }

        public List<int> UsedDevicesIds
        {
            get
            {
                if (_usedDevicesIds != null)
                {
                    return _usedDevicesIds;
                }

                // A short frame counts as carrying no devices, and a new empty list is built on
                // each call.
                if (_rawData == null || _rawData.Length < 10)
                {
                    return new List<int>();
                }

                _usedDevicesIds = Response.GetUsedDeviceIds(_rawData).UsedDeviceIds;
                return _usedDevicesIds;
            }
        }

        public List<bool> UsedDevices
        {
            get
            {
                if (_usedDevices != null)
                {
                    return _usedDevices;
                }

                if (_rawData == null || _rawData.Length < 10)
                {
                    // For a short frame, a new list of 64 false flags is built on each call and is
                    // not stored.
                    return Enumerable.Repeat(false, 64).ToList();
                }

                _usedDevices = Response.GetUsedDevices(_rawData.ToArray()).UsedDevices;
                return _usedDevices;
            }
        }

        public CommunicationEvent(byte channel, IEnumerable<byte> data)
        {
            this.Channel = channel;
            // ToArray copies the sequence, so later changes to the caller's collection do not
            // reach RawData.
            byte[] rawData = data?.ToArray() ?? null;

            if (rawData == null)
            {
                rawData = new byte[0];
            }

            this._rawData = rawData;
        }
    }
}
