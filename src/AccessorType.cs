namespace Garretor.Recorders;

/// <summary>
/// The way an access went.
/// </summary>
public enum AccessorType
{
    Read,
    Write,
}
