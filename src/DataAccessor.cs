/*
 * Reads and writes 16-bit data words in SYSMACGateway memory, including arrays and text packed
 * into words. Each synchronous word method takes the Accessor.SyncAccessor lock and calls
 * RpcEmMemory. It then hands the outcome to the base handlers, which take care of logging, Error
 * and Resume events, and access records. Each Async variant only runs its synchronous twin on the
 * thread pool. String and Reset calls are built on ReadArray and WriteArray, so they share that
 * locking and handling.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Garretor.Comms.Accessors.Addresses;
using Garretor.Comms.SYSMACGateway;
using Garretor.Recorders;
using Microsoft.Extensions.Logging;

namespace Garretor.Comms.Accessors;

/// <summary>
/// 概要 : 数据区域
/// </summary>
internal class DataAccessor : ClassificationAccessor<short>
    , IDataAccessor<SYSMACGatewayAddress, short>
{
    private readonly Encoding _encoding;

    public DataAccessor(SYSMACGatewayConfig config, IRecorder recorder, ILogger<DataAccessor> logger, Encoding? encoding = default)
        : base(config, recorder, logger)
    {
        // With no encoding given, ASCII is used for ReadString and WriteString.
        if (encoding == null)
        {
            encoding = Encoding.ASCII;
        }
        _encoding = encoding;
    }

    public ExecuteResult<short> Read(SYSMACGatewayAddress address, bool ifWriteAccessRecord = true)
    {
        // Holds Accessor.SyncAccessor for the memory call and the result handling, so they run
        // serialized against any other code locking the same object.
        lock (Accessor.SyncAccessor)
        {
            // Starts at 0 so that a failed read still returns a value, 0, alongside
            // ExecuteCode.Exception.
            short v = 0;
            try
            {
                // The int word is narrowed to short, so a word of 65535 reads as -1.
                v = (short)EmMemory.ReadWord(address.Address);
                return HandleReadResult(address, v, ifWriteAccessRecord);
            }
            catch (Exception ex)
            {
                return HandleReadResult(address, v, ifWriteAccessRecord, ex);
            }
        }
    }

    public async Task<ExecuteResult<short>> ReadAsync(SYSMACGatewayAddress address, bool ifWriteAccessRecord = true)
    {
        // Task.Run moves the blocking call and its lock onto a pool thread. ConfigureAwait(false)
        // skips resuming on the caller's context.
        return await Task.Run(() => Read(address, ifWriteAccessRecord)).ConfigureAwait(false);
    }

    public ExecuteResult Write(SYSMACGatewayAddress address, short value, bool ifWriteAccessRecord = true)
    {
        lock (Accessor.SyncAccessor)
        {
            try
            {
                EmMemory.WriteWord(address.Address, value);
                return HandleWriteResult(address, value, ifWriteAccessRecord);
            }
            catch (Exception ex)
            {
                return HandleWriteResult(address, value, ifWriteAccessRecord, ex);
            }
        }
    }

    public async Task<ExecuteResult> WriteAsync(SYSMACGatewayAddress address, short value, bool ifWriteAccessRecord = true)
    {
        return await Task.Run(() => Write(address, value, ifWriteAccessRecord)).ConfigureAwait(false);
    }

    public ExecuteResult<short[]> ReadArray(SYSMACGatewayAddress address, int count, bool ifWriteAccessRecord = true)
    {
        lock (Accessor.SyncAccessor)
        {
            // Stays null if ReadWord throws, so a failed array read returns a null Result.
            short[]? r = null;
            try
            {
                // Each word goes through ushort to short, so 65535 becomes -1 and 100 stays 100.
                r = EmMemory.ReadWord(address.Address, count)
                    .Select(i => (short)(ushort)i).ToArray();
                return HandleReadResult(address, r, ifWriteAccessRecord);
            }
            catch (Exception ex)
            {
                return HandleReadResult(address, r!, ifWriteAccessRecord, ex);
            }
        }
    }

    public async Task<ExecuteResult<short[]>> ReadArrayAsync(SYSMACGatewayAddress address, int count, bool ifWriteAccessRecord = true)
    {
        return await Task.Run(() => ReadArray(address, count, ifWriteAccessRecord)).ConfigureAwait(false);
    }

    public ExecuteResult WriteArray(SYSMACGatewayAddress address, ArraySegment<short> data, bool ifWriteAccessRecord = true)
    {
        lock (Accessor.SyncAccessor)
        {
            try
            {
                // Reverses the read mapping: short -1 becomes ushort 65535, then int 65535, so
                // words are sent as 0 to 65535.
                EmMemory.WriteWord(address.Address, data.Select(s => (int)(ushort)s).ToArray());
                // The access record holds the ArraySegment itself, not a copy of the words.
                return HandleWriteResult(address, data, ifWriteAccessRecord);
            }
            catch (Exception ex)
            {
                return HandleWriteResult(address, data, ifWriteAccessRecord, ex);
            }
        }
    }

    public async Task<ExecuteResult> WriteArrayAsync(SYSMACGatewayAddress address, ArraySegment<short> data, bool ifWriteAccessRecord = true)
    {
        return await Task.Run(() => WriteArray(address, data, ifWriteAccessRecord)).ConfigureAwait(false);
    }

    public ExecuteResult<string> ReadString(SYSMACGatewayAddress address, int count, bool isTrimEnd = true, char trimChar = ' ', bool ifWriteAccessRecord = true)
    {
        // Access records, events and the lock all come from ReadArray. Only the decoding into text
        // happens here.
        var r = ReadArray(address, count, ifWriteAccessRecord);
        if (r.Code == ExecuteCode.Ok)
        {
            var text = r.Result.GetString(_encoding, isTrimEnd, trimChar);
            return new ExecuteResult<string>(ExecuteCode.Ok, text);
        }
        else
        {
            // Any failure code from ReadArray is passed on unchanged, with a null string.
            return new ExecuteResult<string>(r.Code, default);
        }
    }

    public async Task<ExecuteResult<string>> ReadStringAsync(SYSMACGatewayAddress address, int count, bool isTrimEnd = true, char trimChar = ' ', bool ifWriteAccessRecord = true)
    {
        return await Task.Run(() => ReadString(address, count, isTrimEnd, trimChar, ifWriteAccessRecord)).ConfigureAwait(false);
    }

    public ExecuteResult WriteString(SYSMACGatewayAddress address, string str, int? count = default, char paddingChar = ' ', bool ifWriteAccessRecord = true)
    {
        // count is a length in words, allowing two characters per word. When count is null, the
        // string is written at its own length with no padding.
        if (count.HasValue)
        {
            // With count 3, up to 6 characters fit, so "AB" is padded to "AB" plus four padding
            // characters and a 7-character string is rejected.
            if (str.Length > count * 2)
            {
                // This exception is thrown to the caller instead of being routed through
                // HandleWriteResult. No Error event or ExecuteResult is produced for it.
                throw new Exception($"输入字符串长度为:{str.Length},超出了{nameof(count)}所限定的范围");
            }
            str = str.PadRight(count.Value * 2, paddingChar);
        }

        var textShorts = str.GetShorts(_encoding);
        return WriteArray(address, new ArraySegment<short>(textShorts), ifWriteAccessRecord);
    }

    public async Task<ExecuteResult> WriteStringAsync(SYSMACGatewayAddress address, string str, int? count = default, char paddingChar = ' ', bool ifWriteAccessRecord = true)
    {
        return await Task.Run(() => WriteString(address, str, count, paddingChar, ifWriteAccessRecord)).ConfigureAwait(false);
    }

    /// <summary>
    /// Fills count consecutive words with value in one WriteArray call. A count of 0 writes an
    /// empty array.
    /// </summary>
    public override ExecuteResult Reset(SYSMACGatewayAddress address, int count, short value, bool ifWriteAccessRecord = true)
    {
        // A negative count makes this allocation throw before any lock or write happens.
        var v = new short[count];
        for (var i = 0; i < count; i++)
        {
            v[i] = value;
        }
        return WriteArray(address, new ArraySegment<short>(v), ifWriteAccessRecord);
    }

    public override async Task<ExecuteResult> ResetAsync(SYSMACGatewayAddress address, int count, short value, bool ifWriteAccessRecord = true)
    {
        return await Task.Run(() => Reset(address, count, value, ifWriteAccessRecord)).ConfigureAwait(false);
    }
}
