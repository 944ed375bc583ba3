using System.Security.Cryptography;
using System.Text;

namespace LorbeRel.Core.Common;

/// <summary>
/// Convenient extension HashValueToHex to all hashing algorithms to avoid
/// the use of dashes in the Hexadecimal string representation.
/// </summary>
/// <usage>
/// using System.Security.Cryptography;
/// using LorbeRel.Core.Common;
///
/// string hex = SHA512.Create().HashValueToHex("Hello World");
/// Console.WriteLine(hex);
/// </usage>
public static class HashExtensions
{
    /// <summary>
    /// Text is hashed as UTF-8 bytes, so the same string always gives the same hash.
    /// </summary>
    public static string HashValueToHex(this HashAlgorithm hashAlgorithm, string text) =>
        HashValueToHex(hashAlgorithm, Encoding.UTF8.GetBytes(text));

    /// <summary>
    /// Output is lowercase hex with no dashes, two characters per byte, e.g. 64 for a 32-byte
    /// SHA-256 digest.
    /// </summary>
    public static string HashValueToHex(this HashAlgorithm hashAlgorithm, byte[] bytes) =>
        StringToHexConverter.ByteArrayToHexViaLookup32(hashAlgorithm.ComputeHash(bytes));
}
