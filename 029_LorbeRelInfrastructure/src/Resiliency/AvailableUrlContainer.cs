/*
 * Hands out candidate hosts in order. It first yields every url already recorded, then draws fresh
 * ones from the generator and appends each to the shared array as it is handed out. Generation
 * stops at an empty or already recorded url. It then raises a limit notification and, if nothing
 * was ever recorded, yields a default base url. Events go through a bus taken from the factory at
 * each raise, and nothing is raised when the factory returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Models.Notifications.Resiliency;
using LorbeRel.Shared;

namespace LorbeRel.Infrastructure.Resiliency
{
    public class AvailableUrlContainer : IAvailableUrlContainer
    {
        private readonly IUrlGenerator _urlGenerator;
        private readonly Func<IMessagingBus> _messagingBusFactory;
        private volatile string[] _availableUrls = new string[]{};
        private string _lastAddedUrl = string.Empty;
        
        public AvailableUrlContainer(IUrlGenerator urlGenerator, Func<IMessagingBus> messagingBusFactory)
        {
            _urlGenerator = urlGenerator;
            _messagingBusFactory = messagingBusFactory;
        }

        public IEnumerator<string> GetUrls()
        {
            foreach (var url in _availableUrls)
            {
                yield return url;
            }
            
            while (true)
            {
                var newDomain = _urlGenerator.GetNewUrl();

                if (string.IsNullOrEmpty(newDomain) || _availableUrls.ContainsInArray(newDomain))
                {
                    break;
                }

                // Each generated url after the first raises a blacklisted notification for the
                // previous one, with the count recorded before the new url is added.
                if (!_lastAddedUrl.IsNullOrEmpty())
                {
                    _messagingBusFactory()?.RaiseEvent(new ResiliencyUrlBlacklistedNotification(_lastAddedUrl, _availableUrls.Length));
                }
                // The array is replaced, not changed in place, so a foreach already running over
                // the old array sees no change.
                _availableUrls = _availableUrls.ConcatItem(newDomain).ToArray();
                _lastAddedUrl = newDomain;
                
                yield return newDomain;
            }
            
            _messagingBusFactory()?.RaiseEvent(new ResiliencyUrlBlacklistLimitReachedNotification(_availableUrls.Length));
            if (_availableUrls.Length == 0)
            {
                yield return Consts.DefaultBaseUrl;
                _availableUrls = new[] { Consts.DefaultBaseUrl };
            }
        }

        public string[] RotatedUrls => _availableUrls.ToArray();
    }
}
