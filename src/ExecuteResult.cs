namespace Garretor.Comms;

/// <summary>
/// The outcome of a call to the gateway.
/// </summary>
public class ExecuteResult
{
    public ExecuteCode Code { get; }

    public ExecuteResult(ExecuteCode code)
    {
        this.Code = code;
    }
}
