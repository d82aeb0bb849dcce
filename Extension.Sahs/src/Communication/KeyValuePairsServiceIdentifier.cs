namespace Extension.Elvotix.Communication
{
    /// <summary>
    /// Specifies the service for key value pairs service.
    ///<para>- ReadKeyValuePair(0x01);</para>
    ///<para>- WriteKeyValuePair (0x81);</para>
    ///<para>- DeleteKeyValuePair (0x82);</para>
    ///<para>- ReadKeyValuePairInstance (0x03);</para>
    ///<para>- WriteKeyValuePairInstance (0x83);</para>
    ///<para>- RegisterUpdateListener (0x84);</para>
    ///<para>- UnregisterUpdateListener (0x85).</para>
    /// </summary>
    public enum KeyValuePairsServiceIdentifier
    {
        ReadKeyValuePair = 0x01,
        WriteKeyValuePair = 0x81,
        DeleteKeyValuePair = 0x82,
        ReadKeyValuePairInstance = 0x03,
        WriteKeyValuePairInstance = 0x83,
        RegisterUpdateListener = 0x84,
        UnregisterUpdateListener = 0x85
    }
}
