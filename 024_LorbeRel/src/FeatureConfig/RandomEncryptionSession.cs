/*
 * Produces a per-machine key string from the machine name, processor count, OS version and the
 * Windows ProductId in the registry. The string is hashed with SHA-1 and Base64-encoded. It is
 * computed once, on first access, and cached for the life of the instance.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Liberation.OS.WindowsRegistry;
using LorbeRel.Infrastructure.Api;
using IRegistryManager = Liberation.OS.WindowsRegistry.IRegistryManager;

namespace LorbeRel.FeatureConfig;

public class RandomEncryptionSession : IRandomEncryptionSession
{
    private static readonly string _productIdRegistryKeyPath = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

    private readonly IRegistryManager _registryManager;
    private readonly Lazy<string> _key;

    public RandomEncryptionSession(IRegistryManager registryManager)
    {
        _registryManager = registryManager;
        _key = new Lazy<string>(EnvSimpleDeviceFingerPrint);
    }

    public string GeneratedKey => _key.Value;

    /// <summary>
    /// If the registry value is absent, the default "NoProductValue" is used. If it is present but
    /// not a string, "NoValue" is used. Either way the fingerprint always has a productId entry.
    /// </summary>
    private string ProductId()
        => _registryManager.GetLocalMachineRegistryValue(_productIdRegistryKeyPath, "ProductId", "NoProductValue")
            as string
           ?? "NoValue";

    private string EnvSimpleDeviceFingerPrint()
    {
        var productId = ProductId();
        var pairs = new[]
        {
            ("name", Environment.MachineName),
            ("cpuCount", $"{Environment.ProcessorCount}"),
            ("os", $"{Environment.OSVersion}"),
            ("productId", productId)
        };

        // Builds a string of the form "name:HOST,cpuCount:8,os:…,productId:…" in a fixed order.
        // The same inputs therefore always give the same hash.
        return StringToHash(string.Join(",", pairs.Select(kv => kv.Item1 + ":" + kv.Item2)));
    }

    private static string StringToHash(string value)
    {
        using var sha1 = SHA1.Create();
        var hashBytes = sha1.ComputeHash(Encoding.UTF8.GetBytes(value));
        // SHA-1 yields 20 bytes, which always encode to a 28-character Base64 string.
        return Convert.ToBase64String(hashBytes);
    }
}
