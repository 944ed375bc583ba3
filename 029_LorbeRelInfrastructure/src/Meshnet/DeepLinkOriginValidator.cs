/*
 * Signs deep-link query strings with an HMAC-SHA256 keyed by a machine secret, and checks such
 * signatures. Both paths parse the query into key-sorted pairs, so parameter order doesn't change
 * the signature, and then append or compare a Base64 digest under "sig".
 */
using Microsoft.AspNetCore.WebUtilities;
using LorbeRel.Core.Interfaces.Meshnet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Meshnet;

public class DeepLinkOriginValidator : IDeepLinkOriginValidator
{
    private const string SignatureArgumentKey = "sig";
    private readonly IMeshnetServiceClient _meshnetServiceClient;
    private byte[]? _secretKey;

    public DeepLinkOriginValidator(IMeshnetServiceClient meshnetServiceClient)
        => _meshnetServiceClient = meshnetServiceClient;

    public async Task<string> AddSignature(string query)
    {
        IDictionary<string, string> queryParameters = ParseSortedQueryParameters(query);
        string signature = await GetSignature(queryParameters).ConfigureAwait(false);
        // The Base64 signature is appended unescaped, so any '+' in it survives parsing only
        // because of the '%2B' substitution below.
        return $"{query}&{SignatureArgumentKey}={signature}";
    }

    public async Task<bool> ValidateSignature(string query)
    {
        IDictionary<string, string> queryParameters = ParseSortedQueryParameters(query);

        // A query without a sig parameter makes this indexer throw rather than return false.
        string actualSignature = queryParameters[SignatureArgumentKey];

        // remove sig from query params since it didn't exist during signing
        queryParameters.Remove(SignatureArgumentKey);

        return await GetSignature(queryParameters).ConfigureAwait(false) == actualSignature;
    }

    private async Task<string> GetSignature(IDictionary<string, string> queryParameters)
    {
        using HMACSHA256 hmac = new(await GetSecretKey());
        string signData = QueryHelpers.AddQueryString("", queryParameters);
        byte[] signBytes = Encoding.UTF8.GetBytes(signData);
        return Convert.ToBase64String(hmac.ComputeHash(signBytes));
    }

    private async Task<byte[]> GetSecretKey()
    {
        // The key is fetched once and cached for later calls.
        _secretKey ??= await _meshnetServiceClient.GetMachineSecretKey().ConfigureAwait(false);
        return _secretKey;
    }

    /// <summary>
    /// Drops keys whose first value is empty and keeps only the first of repeated values, so
    /// "b=2&amp;a=1&amp;c=" yields a=1, b=2.
    /// </summary>
    private static Dictionary<string, string> ParseSortedQueryParameters(string query)
        => QueryHelpers.ParseQuery(query.Replace("+", "%2B")) // QueryHelpers.ParseQuery converts '+' into a space
            .Where(x => !string.IsNullOrEmpty(x.Value.FirstOrDefault()))
            .OrderBy(x => x.Key)
            .ToDictionary(x => x.Key, x => x.Value[0]);
}
