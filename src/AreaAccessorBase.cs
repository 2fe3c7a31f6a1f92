/*
 * Keeps the recorder that the caller hands in and gives subclasses one way to pass it records.
 * Subclasses supply the Error and Resume events and the fill operations.
 */
using System;
using System.Threading.Tasks;
using Garretor.Recorders;

namespace Garretor.Comms.Accessors;

/// <summary>
/// Base of the accessors to one data area: hands records to the recorder.
/// </summary>
public abstract class AreaAccessorBase<TAddress, TEle>
{
    private readonly IRecorder _recorder;

    public abstract event EventHandler<Exception>? Error;

    public abstract event EventHandler? Resume;

    protected AreaAccessorBase(IRecorder recorder)
    {
        // A null recorder fails at construction, so RecordAsync never has a missing recorder.
        Check.NotNull(recorder, nameof(recorder));
        _recorder = recorder;
    }

    /// <summary>
    /// Returns the recorder's task without awaiting it, so the caller chooses whether to wait.
    /// </summary>
    protected Task RecordAsync<TValue>(AccessorRecord<TAddress, TValue> record)
    {
        return _recorder.RecordAsync(record);
    }

    /// <summary>
    /// Writes count copies of value starting at address; for example, count 4 and value 7 give 7,
    /// 7, 7, 7.
    /// </summary>
    public abstract ExecuteResult Reset(TAddress address, int count, TEle value, bool ifWriteAccessRecord = true);

    public abstract Task<ExecuteResult> ResetAsync(TAddress address, int count, TEle value, bool ifWriteAccessRecord = true);
}
