namespace FendaTo.Core;

using System.Security.Cryptography;
using System.Text;

public static class HashingString
{
    /// <summary>
    /// A new SHA1 instance is made and disposed on each call, since instances are not shared across
    /// threads.
    /// </summary>
    public static string GetHashSha1(string value)
    {
        // Create a SHA1
        using var sha1Hash = SHA1.Create();

        // Convert the input string to a byte array and compute the hash
        return GetHash(sha1Hash, value);
    }

    /// <summary>
    /// Lowercase hex of the SHA-256 digest, 64 characters.
    /// </summary>
    public static string GetHashSha256(string value)
    {
        using var sha256Hash = SHA256.Create();

        return GetHash(sha256Hash, value);
    }

    private static string GetHash(HashAlgorithm hashAlgorithm, string input)
    {
        // Convert the input string to a byte array and compute the hash
        var data = hashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(input));

        // Create a new Stringbuilder to collect the bytes, and create a string.
        var sBuilder = new StringBuilder();

        // Loop through each byte of the hashed data
        // and format each one as a hexadecimal string.
        foreach (var t in data)
        {
            // Two lowercase hex digits per byte keep leading zeros, so a 20-byte SHA-1 digest
            // always becomes exactly 40 characters.
            sBuilder.Append(t.ToString("x2"));
        }

        // Return the hexadecimal string.
        return sBuilder.ToString();
    }
}
