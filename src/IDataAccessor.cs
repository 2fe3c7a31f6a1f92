/*
 * Each operation has a blocking form and a Task form that take the same arguments. When
 * ifWriteAccessRecord is true, a successful access is handed to the recorder; a failure returns
 * the Exception code with a default result.
 */
using System;
using System.Threading.Tasks;

namespace Garretor.Comms.Accessors;

/// <summary>
/// Reads and writes words, blocks and text in a data area.
/// </summary>
public interface IDataAccessor<TAddress, TEle> : IClassificationAccessor<TAddress, TEle>
{
    ExecuteResult<TEle> Read(TAddress address, bool ifWriteAccessRecord = true);

    Task<ExecuteResult<TEle>> ReadAsync(TAddress address, bool ifWriteAccessRecord = true);

    ExecuteResult Write(TAddress address, TEle value, bool ifWriteAccessRecord = true);

    Task<ExecuteResult> WriteAsync(TAddress address, TEle value, bool ifWriteAccessRecord = true);

    /// <summary>
    /// The count is in elements, and the block starts at address.
    /// </summary>
    ExecuteResult<TEle[]> ReadArray(TAddress address, int count, bool ifWriteAccessRecord = true);

    Task<ExecuteResult<TEle[]>> ReadArrayAsync(TAddress address, int count, bool ifWriteAccessRecord = true);

    ExecuteResult WriteArray(TAddress address, ArraySegment<TEle> data, bool ifWriteAccessRecord = true);

    Task<ExecuteResult> WriteArrayAsync(TAddress address, ArraySegment<TEle> data, bool ifWriteAccessRecord = true);

    /// <summary>
    /// The count is in words, and two characters fill one word; trailing trimChar characters are
    /// removed unless isTrimEnd is false.
    /// </summary>
    ExecuteResult<string> ReadString(TAddress address, int count, bool isTrimEnd = true, char trimChar = ' ', bool ifWriteAccessRecord = true);

    Task<ExecuteResult<string>> ReadStringAsync(TAddress address, int count, bool isTrimEnd = true, char trimChar = ' ', bool ifWriteAccessRecord = true);

    /// <summary>
    /// The text is padded with paddingChar up to count words, and text too long for count throws
    /// before any access.
    /// </summary>
    ExecuteResult WriteString(TAddress address, string str, int? count = default, char paddingChar = ' ', bool ifWriteAccessRecord = true);

    Task<ExecuteResult> WriteStringAsync(TAddress address, string str, int? count = default, char paddingChar = ' ', bool ifWriteAccessRecord = true);
}
