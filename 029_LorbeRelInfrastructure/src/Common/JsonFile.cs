using System.IO;
using Newtonsoft.Json;

namespace LorbeRel.Infrastructure.Common;

/// <summary>
/// A value kept as JSON in one file. Read throws when the file is missing or unreadable; callers
/// decide what that means.
/// </summary>
public class JsonFile<T>
{
    private readonly string _filePath;

    public JsonFile(string filePath)
    {
        _filePath = filePath;
    }

    public T Read()
    {
        return JsonConvert.DeserializeObject<T>(File.ReadAllText(_filePath));
    }

    public void Write(T value)
    {
        File.WriteAllText(_filePath, JsonConvert.SerializeObject(value, Formatting.Indented));
    }
}
