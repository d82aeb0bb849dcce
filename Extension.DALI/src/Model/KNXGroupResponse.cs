/*
 * Holds the reported function values for one channel and group; its identifiers are fixed at
 * construction, while the status values can be updated afterward.
 */
namespace Extension.DALI.Model
{
    public class KNXGroupResponse
    {
        /// <summary>
        /// Sets seven of the ten values; ForcedOperationStatus, BurnInStatus and OnOff stay 0 until
        /// assigned.
        /// </summary>
        public KNXGroupResponse(
            byte channel,
            byte groupNumber,
            int additionalFunction,
            int staircaseLightning,
            int slaveSource,
            int additionalFunctionStatus,
            int staircaseLightningStatus)
        {
            Channel = channel;
            GroupNumber = groupNumber;
            AdditionalFunction = additionalFunction;
            StaircaseLightning = staircaseLightning;
            SlaveSource = slaveSource;
            AdditionalFunctionStatus = additionalFunctionStatus;
            StaircaseLightningStatus = staircaseLightningStatus;
        }
        /// <summary>
        /// Channel and GroupNumber have no setter, so the object always describes the group it was
        /// built for.
        /// </summary>
        public byte Channel { get; }
        public byte GroupNumber { get; }
        public int AdditionalFunction { get; set; }
        public int AdditionalFunctionStatus { get; set; }
        public int StaircaseLightning { get; set; }
        public int StaircaseLightningStatus { get; set; }
        public int SlaveSource { get; set; }
        public int ForcedOperationStatus { get; set; }
        public int BurnInStatus { get; set; }
        public int OnOff { get; set; }
    }
}
