namespace Extension.Elvotix.Communication
{
    /// <summary>
    /// Specifies the service for reading device info.
    ///<para>- ReadBinaryBlockDescription (0x00); </para>
    ///<para>- ReadBinaryBlock (0x01);;</para>
    ///<para>- WriteBinaryBlock (0x81);;</para>
    ///<para>- ReadBasicInfo (0x02);;</para>
    ///<para>- ReadVersions (0x03);;</para>
    ///<para>- ReadUserFriendlyName (0x04);;</para>
    ///<para>- WriteUserFriendlyName (0x84);;</para>
    ///<para>- ReadRoomOrFloorNumber (0x05);;</para>
    ///<para>- WriteRoomOrFloorNumber (0x85);;</para>
    ///<para>- UpdateConsistencyFlag (0x86);;</para>
    ///<para>- WritePrivateKey (0x87);;</para>
    ///<para>- SetAwakeDuration (0x88);;</para>
    ///<para>- ReadSelectedFunction (0x09);;</para>,
    ///<para>- WriteSelectedFunction (0x89);;</para>,
    ///<para>- ReadIcon (0x0A);;</para>
    ///<para>- WriteIcon (0x8A);;</para>
    ///<para>- ReadSubDeviceBasicInfo (0x0B);;</para>
    ///<para>- ReadHealth (0x0C).</para>
    ///<para>- ReadBatteryInfo (0x0D);;</para>
    ///<para>- ReadManufacturerData (0x0E);;</para>
    ///<para>- WriteManufacturerData (0x8E);;</para>
    ///<para>- ReadDependencyStep (0x0F);;</para>
    ///<para>- WriteSerialNumber (0x90);;</para>
    ///<para>- ReadClientSessionInfo (0x11);;</para>
    ///<para>- RequestClientSession (0x12);;</para>
    ///<para>- DirectMemoryAccess (0x13).</para>
    ///<para>- ReadVersionList (0x14).</para>
    ///<para>- WriteBluetoothOOBSecret (0x95).</para>
    ///<para>- WriteIdentify (0x96).</para>
    ///<para>- ReadDemoMode (0x18);;</para>
    ///<para>- WriteDemoMode (0x98).</para>
    /// </summary>
    public enum DeviceInfoServiceIdentifier
    {
        ReadBinaryBlockDescription = 0x00,
        ReadBinaryBlock = 0x01,
        WriteBinaryBlock = 0x81,
        ReadBasicInfo = 0x02,
        ReadVersions = 0x03,
        ReadUserFriendlyName = 0x04,
        WriteUserFriendlyName = 0x84,
        ReadRoomOrFloorNumber = 0x05,
        WriteRoomOrFloorNumber = 0x85,
        UpdateConsistencyFlag = 0x86,
        WritePrivateKey = 0x87,
        SetAwakeDuration = 0x88,
        ReadSelectedFunction = 0x09,
        WriteSelectedFunction = 0x89,
        ReadIcon = 0x0A,
        WriteIcon = 0x8A,
        ReadSubDeviceBasicInfo = 0x0B,
        ReadHealth = 0x0C,
        ReadBatteryInfo = 0x0D,
        ReadManufacturerData = 0x0E,
        WriteManufacturerData = 0x8E,
        ReadDependencyStep = 0x0F,
        WriteSerialNumber = 0x90,
        ReadClientSessionInfo = 0x11,
        RequestClientSession = 0x12,
        DirectMemoryAccess = 0x13,
        ReadVersionList = 0x14,
        WriteBluetoothOOBSecret = 0x95,
        WriteIdentify = 0x96,
        ReadDemoMode = 0x18,
        WriteDemoMode = 0x98
    }
}
