/*
 * Wires a DataAccessor over 16-bit words to a console logger and the PrintingRecorder below, and
 * hooks its Error and Resume events to console output. Each section then writes at its own address
 * and reads back from it, so the printed code and value show whether the round trip held. The read
 * past the end must come before the following good read, because that good read is what raises
 * Resume. The over-long text is caught here because it throws rather than returning a code.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Garretor.Comms;
using Garretor.Comms.Accessors;
using Garretor.Comms.Accessors.Addresses;
using Garretor.Comms.SYSMACGateway;
using Garretor.Recorders;
using Microsoft.Extensions.Logging;

// Does the caller's part: builds a DataAccessor and runs each of its jobs once.
using var loggerFactory = LoggerFactory.Create(b => b.AddSimpleConsole());
// The element type is short, so every word is read and written as a signed 16-bit value.
IDataAccessor<SYSMACGatewayAddress, short> accessor = new DataAccessor(
    new SYSMACGatewayConfig(), new PrintingRecorder(), loggerFactory.CreateLogger<DataAccessor>());
accessor.Error += (_, ex) => Console.WriteLine($"Error: {ex.Message}");
accessor.Resume += (_, _) => Console.WriteLine("Resume");

var word = new SYSMACGatewayAddress(new RegisterAddress(100));
Console.WriteLine($"Write -1234: {accessor.Write(word, -1234).Code}");
var read = accessor.Read(word);
Console.WriteLine($"Read: {read.Code} {read.Result}");

var block = new SYSMACGatewayAddress(new RegisterAddress(200));
Console.WriteLine($"WriteArray 10, -1, 300: {accessor.WriteArray(block, new short[] { 10, -1, 300 }).Code}");
var readBlock = await accessor.ReadArrayAsync(block, 3);
Console.WriteLine($"ReadArrayAsync: {readBlock.Code} {string.Join(", ", readBlock.Result)}");

var text = new SYSMACGatewayAddress(new RegisterAddress(300));
// The count is in words, so "PUMP1" is padded with spaces to fill all four words, and ReadString
// trims those spaces by default.
Console.WriteLine($"WriteString \"PUMP1\" in 4 words: {accessor.WriteString(text, "PUMP1", 4).Code}");
var readText = accessor.ReadString(text, 4);
Console.WriteLine($"ReadString: {readText.Code} \"{readText.Result}\"");

var fill = new SYSMACGatewayAddress(new RegisterAddress(400));
Console.WriteLine($"Reset 3 words to 42: {accessor.Reset(fill, 3, 42).Code}");
var readFill = accessor.ReadArray(fill, 3);
Console.WriteLine($"ReadArray: {readFill.Code} {string.Join(", ", readFill.Result)}");

// With recording off, this successful read prints no "recorded" line.
var unrecorded = accessor.Read(word, ifWriteAccessRecord: false);
Console.WriteLine($"Read, not recorded: {unrecorded.Code} {unrecorded.Result}");

// Address 40000 lies past the gateway's 32,768 words, so this returns the Exception code and a
// default 0 and raises Error.
var pastEnd = accessor.Read(new SYSMACGatewayAddress(new RegisterAddress(40000)));
Console.WriteLine($"Read past the end: {pastEnd.Code} {pastEnd.Result}");
// The first success after a failure raises Resume.
var again = accessor.Read(word);
Console.WriteLine($"Read again: {again.Code} {again.Result}");

try
{
    // Thirteen characters do not fit in two words, so this throws before any access and does not
    // raise Error.
    accessor.WriteString(text, "TOO LONG NAME", 2);
}
catch (Exception ex)
{
    Console.WriteLine($"WriteString too long: {ex.Message}");
}

((IDisposable)accessor).Dispose();

/// <summary>
/// The caller's recorder: prints each record it is handed.
/// </summary>
class PrintingRecorder : IRecorder
{
    public Task RecordAsync<TAddress, TValue>(AccessorRecord<TAddress, TValue> record)
    {
        // Arrays of short are joined so blocks print element by element; strings and single words
        // print as they are, and a null value prints as nothing.
        var value = record.Value is IEnumerable<short> words ? string.Join(", ", words) : record.Value?.ToString();
        Console.WriteLine($"  recorded: {record.AccessorType} at {record.Address} value {value}");
        return Task.CompletedTask;
    }
}
