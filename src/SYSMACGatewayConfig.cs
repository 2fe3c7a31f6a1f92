namespace Garretor.Comms.SYSMACGateway;

/// <summary>
/// Settings of the gateway that an accessor works with.
/// </summary>
public class SYSMACGatewayConfig
{
}
