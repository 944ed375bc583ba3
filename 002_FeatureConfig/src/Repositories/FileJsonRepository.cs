/*
 * Disk store for cached config JSON, with one file per id under a single folder. The factory uses
 * it only when a cache folder is set.
 */
using FeatureConfig.Interfaces;
using System.IO;

namespace FeatureConfig.Repositories
{
    /// <summary>
    /// Keeps each JSON as "&lt;id&gt;.json" in one folder, created on the first store.
    /// </summary>
    internal class FileJsonRepository : IJsonRepository
    {
        private readonly string _folder;

        public FileJsonRepository(string folder)
        {
            _folder = folder;
        }

        public string GetJson(string jsonId)
        {
            var path = PathOf(jsonId);
            // A missing file reads as null.
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        public void Store(string json, string jsonId)
        {
            // The folder is created on every store; this does nothing when the folder already
            // exists.
            Directory.CreateDirectory(_folder);
            File.WriteAllText(PathOf(jsonId), json);
        }

        public void Delete(string jsonId)
        {
            File.Delete(PathOf(jsonId));
        }

        private string PathOf(string jsonId) => Path.Combine(_folder, $"{jsonId}.json");
    }
}
