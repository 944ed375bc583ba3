/*
 * Walks the container's url sequence one step at a time and exposes the current entry, prefixed
 * with an optional subdomain. The constructor advances once, so CurrentUrl is set before first
 * use. When the sequence ends, HasNext turns false and CurrentUrl keeps its last value.
 * ResetAvailableUrl starts a new enumeration, which replays the container's recorded urls first.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Resiliency;

namespace LorbeRel.Infrastructure.Resiliency
{
    public class ResiliencyUrlRotator : IResiliencyUrlRotator
    {
        private readonly IAvailableUrlContainer _availableUrlContainer;
        private readonly string _subdomain;
        private IEnumerator<string> _allAvailableUrl;

        [ExcludeFromCodeCoverage]
        public bool HasNext { get; private set; } = true;

        public ResiliencyUrlRotator(IAvailableUrlContainer availableUrlContainer, string subdomain = "")
        {
            _availableUrlContainer = availableUrlContainer;
            _subdomain = subdomain;
            _allAvailableUrl = availableUrlContainer.GetUrls();
            MoveToNext();
        }

        /// <summary>
        /// Completed task wrapping the current url; nothing awaits real work.
        /// </summary>
        public Task<string> Url => Task.FromResult(CurrentUrl);

        public async Task<string[]> RotatedUrls()
        {
            return _availableUrlContainer.RotatedUrls;
        }

        public string CurrentUrl { get; private set; }

        public void MoveToNext()
        {
            if (_allAvailableUrl.MoveNext())
            {
                CurrentUrl = GetFullUrl(_allAvailableUrl.Current);
            }
            else
            {
                HasNext = false;
            }
        }

        public void ResetAvailableUrl()
        {
            HasNext = true;
            _allAvailableUrl = _availableUrlContainer.GetUrls();
            MoveToNext();
        }

        private string GetFullUrl(string newDomain)
        {
            if (string.IsNullOrEmpty(_subdomain))
            {
                return newDomain;
            }
            // Example: subdomain "api" and domain "example.com" give "api.example.com".
            return $"{_subdomain}.{newDomain}";
        }
    }
}
