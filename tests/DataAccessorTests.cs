/*
 * xUnit creates a new instance for each test, so each one starts with a fresh accessor and an
 * empty KeepingRecorder. The tests check result codes, values read back, what was recorded, and
 * when Error and Resume fire.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Garretor.Comms.Accessors;
using Garretor.Comms.Accessors.Addresses;
using Garretor.Comms.SYSMACGateway;
using Garretor.Recorders;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Garretor.Comms.Tests;

/// <summary>
/// Each job of DataAccessor and RpcEmMemory through the stand-in gateway. The stand-in's memory is
/// one per process, so each test uses addresses of its own.
/// </summary>
public class DataAccessorTests
{
    private readonly KeepingRecorder _recorder = new KeepingRecorder();
    private readonly DataAccessor _accessor;

    public DataAccessorTests()
    {
        _accessor = new DataAccessor(new SYSMACGatewayConfig(), _recorder, NullLogger<DataAccessor>.Instance);
    }

    private static SYSMACGatewayAddress At(int address) => new SYSMACGatewayAddress(new RegisterAddress(address));

    [Fact]
    public async Task WordIsReadBackAsWritten()
    {
        // Disposing another accessor leaves the shared gateway proxy to this one.
        new DataAccessor(new SYSMACGatewayConfig(), _recorder, NullLogger<DataAccessor>.Instance).Dispose();
        Assert.Equal(ExecuteCode.Ok, (await _accessor.WriteAsync(At(1000), -1)).Code);
        var read = _accessor.Read(At(1000));
        // Comparing as a tuple checks the code and the value in one assertion.
        Assert.Equal((ExecuteCode.Ok, (short)-1), (read.Code, read.Result));
    }

    [Fact]
    public async Task BlockIsReadBackAsWritten()
    {
        var block = new short[] { 1, -1, short.MaxValue };
        Assert.Equal(ExecuteCode.Ok, _accessor.WriteArray(At(1100), block).Code);
        var read = await _accessor.ReadArrayAsync(At(1100), 3);
        Assert.Equal(ExecuteCode.Ok, read.Code);
        Assert.Equal(block, read.Result);
    }

    [Fact]
    public async Task TextIsPaddedToItsCountAndTrimmedWhenRead()
    {
        Assert.Equal(ExecuteCode.Ok, (await _accessor.WriteStringAsync(At(1200), "AB", 3)).Code);
        Assert.Equal("AB", _accessor.ReadString(At(1200), 3).Result);
        // Three words hold six characters, so the untrimmed text is "AB" plus four padding spaces.
        Assert.Equal("AB    ", (await _accessor.ReadStringAsync(At(1200), 3, isTrimEnd: false)).Result);
    }

    [Fact]
    public async Task ResetFillsTheWords()
    {
        Assert.Equal(ExecuteCode.Ok, (await _accessor.ResetAsync(At(1300), 4, 7)).Code);
        Assert.Equal(new short[] { 7, 7, 7, 7 }, _accessor.ReadArray(At(1300), 4).Result);
    }

    [Fact]
    public void BitsAreWrittenIntoTheirWords()
    {
        var memory = new RpcEmMemory();
        // Setting bit 3 alone gives the word 1 << 3 = 8.
        memory.WriteBit(new RegisterAddress(1400), 3, true);
        Assert.Equal(8, memory.ReadWord(new RegisterAddress(1400)));
        Assert.True(memory.ReadBit(new RegisterAddress(1400), 3));

        // Bits 14 and 15 of word 1401 are set, and the third bit carries on into bit 0 of word
        // 1402, which then reads as 1.
        memory.WriteBit(new RegisterAddress(1401), 14, new[] { true, true, true });
        Assert.Equal(new[] { true, true, true }, memory.ReadBit(new RegisterAddress(1401), 14, 3));
        Assert.Equal(1, memory.ReadWord(new RegisterAddress(1402)));
    }

    [Fact]
    public void OnlySuccessesThatAskForItAreRecorded()
    {
        _accessor.Write(At(1500), 5);
        // Records are compared by value, so a newly built record with the same address, type and
        // value counts as equal.
        var record = Assert.Single(_recorder.Records);
        Assert.Equal(new AccessorRecord<SYSMACGatewayAddress, short>(At(1500), AccessorType.Write, 5), record);

        _accessor.Read(At(1500), ifWriteAccessRecord: false);
        // Address 40000 is past the 32,768-word bank, so this read fails and is not recorded even
        // though recording was asked for.
        _accessor.Read(At(40000));
        Assert.Single(_recorder.Records);
    }

    [Fact]
    public async Task FailuresRaiseErrorAndTheNextSuccessResumesOnce()
    {
        var errors = new List<Exception>();
        var resumes = 0;
        _accessor.Error += (_, ex) => errors.Add(ex);
        _accessor.Resume += (_, _) => resumes++;

        // A failed single read gives a default 0, while the failed block and text reads give null.
        var word = await _accessor.ReadAsync(At(40000));
        Assert.Equal((ExecuteCode.Exception, (short)0), (word.Code, word.Result));
        var block = _accessor.ReadArray(At(40000), 2);
        Assert.Equal(ExecuteCode.Exception, block.Code);
        Assert.Null(block.Result);
        var text = _accessor.ReadString(At(40000), 2);
        Assert.Equal(ExecuteCode.Exception, text.Code);
        Assert.Null(text.Result);
        Assert.Equal(3, errors.Count);
        Assert.All(errors, Assert.NotNull);
        Assert.Equal(0, resumes);

        // Only the first success after failures raises Resume; the second read raises nothing
        // because no failure came between them.
        _accessor.Read(At(1600));
        Assert.Equal(1, resumes);
        _accessor.Read(At(1600));
        Assert.Equal(1, resumes);
    }

    [Fact]
    public void TextTooLongForItsCountThrowsBeforeAnyAccess()
    {
        var errors = 0;
        _accessor.Error += (_, _) => errors++;
        // Five characters need three words, which is more than two; Assert.Throws requires the
        // exact Exception type.
        Assert.Throws<Exception>(() => _accessor.WriteString(At(1700), "ABCDE", 2));
        // The words are still all zero, so nothing was written before the throw.
        Assert.Equal(new short[2], _accessor.ReadArray(At(1700), 2).Result);
        Assert.Equal(0, errors);
    }

    /// <summary>
    /// The test's own recorder: keeps each record it is handed.
    /// </summary>
    private class KeepingRecorder : IRecorder
    {
        /// <summary>
        /// Records are kept as object because each one can have different generic arguments.
        /// </summary>
        public List<object?> Records { get; } = new List<object?>();

        public Task RecordAsync<TAddress, TValue>(AccessorRecord<TAddress, TValue> record)
        {
            this.Records.Add(record);
            return Task.CompletedTask;
        }
    }
}
