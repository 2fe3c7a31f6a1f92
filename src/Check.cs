/*
 * Throws ArgumentNullException carrying the parameter's name when the value is null; otherwise it
 * does nothing.
 */
using System;

namespace Garretor.Comms;

/// <summary>
/// Argument checks.
/// </summary>
internal static class Check
{
    public static void NotNull(object? value, string name)
    {
        if (value == null)
        {
            throw new ArgumentNullException(name);
        }
    }
}
