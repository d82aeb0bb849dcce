namespace Extension.Elvotix.Communication
{
    /// <summary>
    /// Specifies the service for firmware update service.
    ///<para>- OpenFile (0x01);</para>
    ///<para>- ReadCrcList (0x02);</para>
    ///<para>- ReadDirectory (0x03);</para>
    ///<para>- ReadFile (0x04);</para>
    ///<para>- StartUpdate (0x84);</para>
    ///<para>- CreateFile (0x85);</para>
    ///<para>- WriteFile (0x86);</para>
    ///<para>- CloseFile (0x87);</para>
    ///<para>- DeleteFile (0x88).</para>
    /// </summary>
    public enum FirmwareUpdateServiceIdentifier
    {
        OpenFile = 0x01,
        ReadCrcList = 0x02,
        ReadDirectory = 0x03,
        ReadFile = 0x04,
        StartUpdate = 0x84,
        CreateFile = 0x85,
        WriteFile = 0x86,
        CloseFile = 0x87,
        DeleteFile = 0x88
    }
}
