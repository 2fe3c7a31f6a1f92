namespace Garretor.Comms;

/// <summary>
/// A word address in the gateway's event memory.
/// </summary>
public readonly record struct RegisterAddress(int Value)
{
    public static explicit operator int(RegisterAddress address) => address.Value;
}
