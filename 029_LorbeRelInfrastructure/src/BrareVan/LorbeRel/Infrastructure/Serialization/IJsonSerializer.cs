using System.IO;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Serialization;

/// <summary>
/// Writes a value to a stream as JSON and reads it back; null when the stream holds no value.
/// </summary>
public interface IJsonSerializer
{
    Task SerializeAsync<T>(Stream stream, T value);

    Task<T?> DeserializeAsync<T>(Stream stream);
}
