namespace Windows.Win32.Foundation;

/// <summary>
/// A Win32 handle value passed to and from the native calls.
/// </summary>
internal readonly struct HANDLE
{
    internal readonly nint Value;

    internal HANDLE(nint value) => Value = value;

    public static explicit operator HANDLE(nint value) => new(value);

    public static implicit operator nint(HANDLE value) => value.Value;
}
