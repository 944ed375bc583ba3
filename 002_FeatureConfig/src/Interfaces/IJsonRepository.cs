/*
 * Contract for a local store of JSON text keyed by ID, with read, store and delete.
 */
namespace FeatureConfig.Interfaces
{
    public interface IJsonRepository
    {
        string GetJson(string jsonId);
        void Store(string json, string jsonId);
        void Delete(string jsonId);
    }
}
