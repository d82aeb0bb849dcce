 namespace Extension.Elvotix.Communication
{
 	/// <summary>
	/// Specifies the type of session control
	///<para>- StopClientSession (→ 0x00); </para>
	///<para>- StartClientSession (→ 0x01); </para>
	///<para>- RevokeClientAdjustments (→ 0x02). </para>
	/// </summary>
	public enum ClientSessionControl
    {
       StopClientSession = 0x00,
       StartClientSession = 0x01,
       RevokeClientAdjustments = 0x02,
       RevokeClientSession = RevokeClientAdjustments
    }
}
