namespace Extension.Elvotix.Communication
{
    /// <summary>
    /// Specifies the service for reading proxy.
    ///<para>- ReadProxyClients (0x01); </para>
    ///<para>- GetConfiguration (0x02);;</para>
    ///<para>- StopProxyServer (0x83);;</para>
    ///<para>- AttachToProxyServer (0x84).</para>
    /// </summary>
    public enum ProxyServerServiceIdentifier
    {
        ReadProxyClients = 0x01,
        GetConfiguration = 0x02,
        StopProxyServer = 0x83,
        AttachToProxyServer = 0x84
    }
}
