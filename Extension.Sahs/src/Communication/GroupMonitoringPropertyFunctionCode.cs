/* State indexes of the group monitoring channel (as GroupMonitoringStateHandle). */
namespace Extension.Elvotix.Communication
{
    /// <summary>
    /// The values are state indexes on the group monitoring channel. The numbering has gaps, such
    /// as 3, 4, 6, 7 and 15.
    /// </summary>
    public enum GroupMonitoringPropertyFunctionCode : byte
    {
        /// <summary>
        /// The named days follow index = 2 + day, so Day3 is 5 and Day6 is 8.
        /// </summary>
        TotalEnergyPeriodConsumptionDay0 = 2,
        TotalEnergyPeriodConsumptionDay3 = 5,
        TotalEnergyPeriodConsumptionDay6 = 8,
        TotalEnergyPeriodColsumptionHistoryIndex = 9,
        Current = 10,
        Power = 11,
        TodayTotalEnergyConsumption = 12,
        TotalEnergyConsumption = 13,
        TotalEnergyConsumptionDate = 14,
        GroupMonitoringOverloadLimit = 16,
        GroupMonitoringInOperationLimit = 17,
        GroupMonitoringUnderloadStandbyLimit = 18,
        GroupMonitoringStandbyLimit = 19
    }
}
