using System;
using System.Collections.Generic;
using System.Linq;

namespace LorbeRel.Core.Models.ThreatProtection
{
    /// <summary>
    /// A referrer (site) shown in the web protection lists, with the trackers detected on it.
    /// </summary>
    public class Referrer
    {
        private readonly List<DetectedUrl> _detectedTrackers = new();

        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsBlocked { get; set; }
        public int BlockedCount { get; set; }
        public int AllowedItemsCount { get; set; }

        public IReadOnlyList<DetectedUrl> DetectedTrackers => _detectedTrackers;

        public void AddTracker(DetectedUrl tracker) => _detectedTrackers.Add(tracker);

        public void ClearTrackers() => _detectedTrackers.Clear();

        /// <summary>
        /// A URL listed in several categories keeps only its allowlisted entries once any of them
        /// is allowlisted.
        /// </summary>
        public void RemoveAlreadyAllowedDuplications()
        {
            var allowedUrls = new HashSet<string>(
                _detectedTrackers.Where(t => t.IsAllowlisted).Select(t => t.Url),
                StringComparer.OrdinalIgnoreCase);
            _detectedTrackers.RemoveAll(t => !t.IsAllowlisted && allowedUrls.Contains(t.Url));
        }
    }
}
