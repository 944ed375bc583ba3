/*
 * Wraps machine-protected encryption of strings for the Meshnet storage files and turns format or
 * cryptographic failures into empty strings instead of exceptions.
 */
using System;
using System.Security.Cryptography;
using Liberation.OS.Crypto;

namespace LorbeRel.Service.Settings.Storage.Meshnet;

public static class MeshnetEncryption
{
    /// <summary>
    /// A null input or a failed encryption returns an empty string, so callers never get null or an
    /// exception from here.
    /// </summary>
    public static string Encrypt(string? value)
    {
        if (value is null)
        {
            return string.Empty;
        }

        try
        {
            return MachineProtectedData.Encrypt(value);
        }
        catch (FormatException)
        {
            return string.Empty;
        }
        catch (CryptographicException)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Null and empty inputs are returned as given, so null comes back for null input.
    /// </summary>
    public static string? Decrypt(string? encryptedValue)
    {
        if (string.IsNullOrEmpty(encryptedValue))
        {
            return encryptedValue;
        }

        try
        {
            return MachineProtectedData.Decrypt(encryptedValue);
        }
        catch (FormatException)
        {
            // fromBase64 exception, probably it's not even encrypted
            return string.Empty;
        }
        catch (CryptographicException)
        {
            // something happened on decryption, probably incorrect key
            return string.Empty;
        }
    }
}
