using System.IO;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Serialization;

/// <summary>
/// IJsonSerializer on System.Text.Json, so the models' JsonPropertyName names are used.
/// </summary>
public class JsonSerializer : IJsonSerializer
{
    public Task SerializeAsync<T>(Stream stream, T value)
    {
        return System.Text.Json.JsonSerializer.SerializeAsync(stream, value);
    }

    public async Task<T?> DeserializeAsync<T>(Stream stream)
    {
        return await System.Text.Json.JsonSerializer.DeserializeAsync<T>(stream).ConfigureAwait(false);
    }
}
