/*
 * Declares storing, reading and deleting JSON text keyed by an identifier.
 */
namespace FeatureConfig.Core.Interfaces
{
    public interface IJsonRepository
    {
        string GetJson(string jsonId);
        void Store(string json, string jsonId);
        void Delete(string jsonId);
    }
}
