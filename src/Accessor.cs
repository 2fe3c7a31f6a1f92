namespace Garretor.Comms.Accessors;

/// <summary>
/// What all accessors share.
/// </summary>
internal static class Accessor
{
    /// <summary>
    /// Taken by every accessor around each gateway call.
    /// </summary>
    public static readonly object SyncAccessor = new object();
}
