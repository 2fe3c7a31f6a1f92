// Stand-in for SYSMAC Gateway's proxy library: it keeps the gateway's event memory in this process.
using System;

namespace Garretor.Comm.SYSMACGateway.EmMemoryProxyLib;

/// <summary>
/// Stand-in for the proxy to SYSMAC Gateway: one per process, holding its event memory. Once
/// disposed, its event memory can no longer be reached.
/// </summary>
public class SYSMACGatewayProxy
{
    public static SYSMACGatewayProxy Instance { get; } = new SYSMACGatewayProxy();

    private readonly EmMemory _emMemory = new EmMemory();
    private bool _disposed;

    public EmMemory EmMemory => _disposed ? throw new ObjectDisposedException(nameof(SYSMACGatewayProxy)) : _emMemory;

    public void Dispose()
    {
        _disposed = true;
    }
}
