namespace Garretor.Comms;

/// <summary>
/// How a call to the gateway ended.
/// </summary>
public enum ExecuteCode
{
    Ok,
    Exception,
}
