using System;
using System.Threading.Tasks;

namespace Garretor.Comms.Accessors;

/// <summary>
/// An accessor that reports failures and recovery, and fills a run of elements.
/// </summary>
public interface IClassificationAccessor<TAddress, TEle>
{
    event EventHandler<Exception>? Error;

    event EventHandler? Resume;

    ExecuteResult Reset(TAddress address, int count, TEle value, bool ifWriteAccessRecord = true);

    Task<ExecuteResult> ResetAsync(TAddress address, int count, TEle value, bool ifWriteAccessRecord = true);
}
