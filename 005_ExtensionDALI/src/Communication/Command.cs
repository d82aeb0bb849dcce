namespace Extension.DALI.Communication
{
    public enum Command : byte
    {
        SwitchAddress = 1,
        RequestUsedAddresses,
        RequestLampFailures,
        RequestSlaveFailures,
        RequestSlaveCompare,
        ExecuteSingleCommand = 7,
        ExecuteCommand,
        DoubleCommand,
        SetDimmingMode = 13,
        ReadMemory,
        UsedAddresses = 130,

        LampFailures,
        DeviceFailures,
        SlaveCompareResponse,
        SlavesOnOff,
        SlavesInGroup,
        FramingErrors = 138,
        ItemLevel = 139,
        ItemConfig = 140,
        ItemStatus = 141,

        GroupMembership = SlavesInGroup,
        SlaveConflicts = 137,
        SetDeviceValueCommand = 133,
        SetChannelValue = 173,
        SetGroupValueCommand = 153,
        FunctionControl = 180,
        StairControl = 181,

        SetItemLevel = 190,
        ActivateBurnIn = 191,
        SetCentralValue = 203,

        SearchSlaves = 218,
        SolveConflicts = 219,
        EmergencyCapable = 220,
        EmergencyLevel,
        EmergencyCapabilities,
        EmergencyTestStatus,
        EmergencyTestResult,
        EmergencyConverterFailures,
        EmergencyScheduleTimings,
        ConvertersEnabled = 227,
        TriggerEmergencyTest = 232,

        EnabledSlaves = 237,
        ResetBallast = 240,
        StartNewAddressing,
        RequestItemName = 244,
        DeviceTimers = 245,
        ChannelStatus = 246,

        WorkInProgressLong = 0x7D,
        WorkInProgress = 0x7E,

        // Set Commands
        AddGroup = 0x0A,

        RemoveGroup = 0x0B,
        SetGroupLevel = SetItemLevel,

        // Read Commands
        ReadAutomaticAddressing = 0xFD,

        ReadDeviceConfiguration = 0xFE,
        ReadEcu = 0xFF
    }
}
