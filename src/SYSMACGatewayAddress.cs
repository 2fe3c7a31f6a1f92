namespace Garretor.Comms.Accessors.Addresses;

/// <summary>
/// The address that every accessor call takes.
/// </summary>
public record SYSMACGatewayAddress(RegisterAddress Address);
