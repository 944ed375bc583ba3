/*
 * Wraps another IJsonProvider so that a document held in the local repository overrides the remote
 * one. Both methods look the name up in the repository first and defer to the wrapped provider
 * only when that lookup returns null. For a local override, the hash is computed from the local
 * text with HashHelper.GetSha1 instead of being fetched.
 */
using FeatureConfig.Helpers;
using FeatureConfig.Interfaces;
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.JsonProviders
{
    internal class LocallyChangeableJsonProvider : IJsonProvider
    {
        private readonly IJsonProvider _provider;
        private readonly IJsonRepository _repository;

        public LocallyChangeableJsonProvider(IJsonProvider handler, IJsonRepository repository)
        {
            _provider = handler;
            _repository = repository;
        }

        public async Task<string> GetJson(string jsonName, CancellationToken ct)
        {
            var localJson = _repository.GetJson(jsonName);
            // Only null means "no override"; an empty string is returned as the document itself.
            if (localJson == null)
            {
                return await _provider.GetJson(jsonName, ct);
            }

            return localJson;
        }

        public async Task<string> GetHash(string jsonName, CancellationToken ct)
        {
            var localJson = _repository.GetJson(jsonName);
            if (localJson == null)
            {
                return await _provider.GetHash(jsonName, ct);
            }

            // Hashing the local text keeps the hash consistent with what GetJson returns for the
            // same name.
            return HashHelper.GetSha1(localJson);
        }
    }
}
