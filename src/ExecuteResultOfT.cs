namespace Garretor.Comms;

/// <summary>
/// The outcome of a call to the gateway, with the value it gave.
/// </summary>
public class ExecuteResult<T> : ExecuteResult
{
    public T Result { get; }

    public ExecuteResult(ExecuteCode code, T value)
        : base(code)
    {
        this.Result = value;
    }
}
