namespace LorbeRel.Core.Extensions;

public static class IPv4AddressStringExtensions
{
    /// <summary>
    /// True only for the dotted four-number form, each number 0 to 255 (so "1" or "1.2.3" is not an address).
    /// </summary>
    public static bool IsValidIPV4Address(this string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return false;
        }

        var parts = value.Split('.');
        return parts.Length == 4 && parts.All(part => part.Length > 0 && part.All(char.IsDigit) && byte.TryParse(part, out _));
    }
}
