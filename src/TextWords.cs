using System;
using System.Linq;
using System.Text;

namespace Garretor.Comms;

/// <summary>
/// Packs text into 16-bit words and back: a word holds two bytes of the encoded text, the first of
/// them in its high byte, and an odd last byte is paired with a 0 byte.
/// </summary>
internal static class TextWords
{
    public static string GetString(this short[] words, Encoding encoding, bool isTrimEnd, char trimChar)
    {
        var bytes = words.SelectMany(w => new[] { (byte)(w >> 8), (byte)w }).ToArray();
        var text = encoding.GetString(bytes);
        return isTrimEnd ? text.TrimEnd(trimChar) : text;
    }

    public static short[] GetShorts(this string text, Encoding encoding)
    {
        var bytes = encoding.GetBytes(text);
        return bytes.Chunk(2).Select(p => (short)(p[0] << 8 | (p.Length > 1 ? p[1] : 0))).ToArray();
    }
}
