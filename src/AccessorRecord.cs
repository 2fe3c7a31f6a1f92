namespace Garretor.Recorders;

/// <summary>
/// One successful access: where, which way and with what value.
/// </summary>
public record AccessorRecord<TAddress, TValue>(TAddress Address, AccessorType AccessorType, TValue Value);
