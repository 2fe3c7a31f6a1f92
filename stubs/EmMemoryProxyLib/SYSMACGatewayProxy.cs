// Stand-in for SYSMAC Gateway's proxy library: it keeps the gateway's event memory in this process.
namespace Garretor.Comm.SYSMACGateway.EmMemoryProxyLib;

/// <summary>
/// Stand-in for the proxy to SYSMAC Gateway: one per process, holding its event memory.
/// </summary>
public class SYSMACGatewayProxy
{
    public static SYSMACGatewayProxy Instance { get; } = new SYSMACGatewayProxy();

    public EmMemory EmMemory { get; } = new EmMemory();

    public void Dispose()
    {
        // The stand-in holds no connection or handle, so there is nothing to release.
    }
}
