// Stand-in for SYSMAC Gateway's event memory: one bank of 16-bit words kept in this process.
using System;
using System.Linq;

namespace Garretor.Comm.SYSMACGateway.EmMemoryProxyLib;

/// <summary>
/// One bank of 32,768 words, all 0 at the start. Words are read back from 0 to 65535; bit 0 is a
/// word's lowest bit, and a run of bits goes on into the next word. An address outside the bank throws.
/// </summary>
public class EmMemory
{
    private readonly ushort[] _words = new ushort[32768];

    public int ReadWord(int address) => _words[address];

    public int[] ReadWord(int address, int count) => _words[address..(address + count)].Select(w => (int)w).ToArray();

    public void WriteWord(int address, int value) => _words[address] = (ushort)value;

    public void WriteWord(int address, int[] values)
    {
        var words = values.Select(v => (ushort)v).ToArray();
        words.CopyTo(_words.AsSpan(address, words.Length));
    }

    public bool ReadBit(int address, int bitLocation) => ReadBit(address, bitLocation, 1)[0];

    public bool[] ReadBit(int address, int bitLocation, int count)
    {
        var first = address * 16 + bitLocation;
        return Enumerable.Range(first, count).Select(n => (_words[n / 16] >> (n % 16) & 1) == 1).ToArray();
    }

    public void WriteBit(int address, int bitLocation, bool value) => WriteBit(address, bitLocation, new[] { value });

    public void WriteBit(int address, int bitLocation, bool[] values)
    {
        var first = address * 16 + bitLocation;
        for (var i = 0; i < values.Length; i++)
        {
            var n = first + i;
            var mask = (ushort)(1 << (n % 16));
            _words[n / 16] = (ushort)(values[i] ? _words[n / 16] | mask : _words[n / 16] & ~mask);
        }
    }
}
