namespace Windows.Win32.Foundation;

/// <summary>
/// The Win32 BOOL (a 32-bit integer, nonzero for true) as the native calls return it.
/// </summary>
internal readonly struct BOOL
{
    private readonly int _value;

    internal BOOL(bool value) => _value = value ? 1 : 0;

    public static implicit operator bool(BOOL value) => value._value != 0;

    public static implicit operator BOOL(bool value) => new(value);
}
