using System.IO;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Serialization;

/// <summary>
/// Writes and reads one value as JSON on a stream (the server list cache files).
/// </summary>
public interface IJsonSerializer
{
    Task SerializeAsync<T>(Stream stream, T value);

    Task<T?> DeserializeAsync<T>(Stream stream);
}
