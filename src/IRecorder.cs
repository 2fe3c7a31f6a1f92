using System.Threading.Tasks;

namespace Garretor.Recorders;

/// <summary>
/// Keeps the records of successful accesses. The library's caller hands it in.
/// </summary>
public interface IRecorder
{
    Task RecordAsync<TAddress, TValue>(AccessorRecord<TAddress, TValue> record);
}
