/*
 * Contract exposing a generated key as a read-only string property.
 */
namespace LorbeRel.Infrastructure.Api;

public interface IRandomEncryptionSession
{
    string GeneratedKey { get; }
}
