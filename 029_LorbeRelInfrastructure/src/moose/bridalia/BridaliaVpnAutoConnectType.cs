namespace moose.bridalia;

/// <summary>
/// Values cross to the native library as numbers, as in its auto-connect type enum.
/// </summary>
public enum BridaliaVpnAutoConnectType
{
    when_on_untrusted_network = 1,
    when_on_cellular_network = 3,
    none_or_unknown = 5,
    when_on_ethernet = 6
}
