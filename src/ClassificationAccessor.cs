/*
 * Turns each SYSMACGateway read or write outcome into an ExecuteResult and tracks whether access
 * is failing. Derived accessors do the memory call through the RpcEmMemory held in EmMemory. They
 * then pass the value, plus any caught exception, to HandleReadResult or HandleWriteResult, and
 * both go through HandleResult. On success it may record the access, and it raises Resume if the
 * previous call had failed. On failure it logs, sets the error flag and raises Error. Disposing
 * releases the RpcEmMemory created in the constructor.
 */
using System;
using Garretor.Comms.Accessors.Addresses;
using Garretor.Comms.SYSMACGateway;
using Garretor.Recorders;
using Microsoft.Extensions.Logging;
namespace Garretor.Comms.Accessors;

internal abstract class ClassificationAccessor<TEle>
    : AreaAccessorBase<SYSMACGatewayAddress, TEle>
    , IClassificationAccessor<SYSMACGatewayAddress, TEle>, IDisposable
{
    protected RpcEmMemory EmMemory { get; set; }
    private readonly ILogger _logger;
    /// <summary>
    /// Set by a failed call and cleared by a successful one, so Resume marks only the change from
    /// failing to working.
    /// </summary>
    private bool _hadError;
    private bool disposedValue;
    protected SYSMACGatewayConfig Config { get; }

    public override event EventHandler<Exception>? Error;

    public override event EventHandler? Resume;

    public ClassificationAccessor(SYSMACGatewayConfig config, IRecorder recorder, ILogger<ClassificationAccessor<TEle>> logger)
        : base(recorder)
    {
        Check.NotNull(config, nameof(config));
        Check.NotNull(logger, nameof(logger));
        this.Config = config;
        _logger = logger;
        this.EmMemory = new RpcEmMemory();
    }

    protected ExecuteResult HandleWriteResult<TInput>(SYSMACGatewayAddress address, TInput input, bool ifWriteAccessRecord, Exception? ex = null)
    {
        return HandleResult(ex, address, input, ifWriteAccessRecord, AccessorType.Write);
    }

    protected ExecuteResult<TResult> HandleReadResult<TResult>(SYSMACGatewayAddress address, TResult result, bool ifWriteAccessRecord, Exception? ex = null)
    {
        return HandleResult(ex, address, result!, ifWriteAccessRecord, AccessorType.Read);
    }

    /// <summary>
    /// Success returns ExecuteCode.Ok and failure returns ExecuteCode.Exception, with the passed
    /// value in both cases. Recording happens only on success and only when ifWriteAccessRecord is
    /// true.
    /// </summary>
    private ExecuteResult<TValue> HandleResult<TValue>(Exception? ex, SYSMACGatewayAddress address, TValue value, bool ifWriteAccessRecord, AccessorType accessorType)
    {
        if (ex == null)  //正常
        {
            if (ifWriteAccessRecord)
            {
                var record = new AccessorRecord<SYSMACGatewayAddress, TValue>(
                     address, accessorType, value);
                this.RecordAsync(record);
            }
            // After fail, fail, success, Error is raised twice and Resume once. A later success
            // raises nothing.
            if (_hadError)
            {
                Resume?.Invoke(this, EventArgs.Empty);
            }
            _hadError = false;
            return new ExecuteResult<TValue>(ExecuteCode.Ok, value);
        }

        _logger.LogWarning($"SYSMACGateway访问失败:{ex}");
        _hadError = true;
        Error?.Invoke(this, ex);
        return new ExecuteResult<TValue>(ExecuteCode.Exception, value);
    }

    protected virtual void Dispose(bool disposing)
    {
        // disposedValue makes repeated Dispose calls no-ops, so EmMemory is disposed at most once.
        if (!disposedValue)
        {
            if (disposing)
            {
                EmMemory?.Dispose();
            }
            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
