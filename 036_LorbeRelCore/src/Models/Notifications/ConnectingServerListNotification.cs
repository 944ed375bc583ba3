using System;

namespace LorbeRel.Core.Models.Notifications
{
    /// <summary>
    /// Reports the outcome of fetching the server list; every property stays settable after
    /// construction.
    /// </summary>
    [Obsolete("Remove once Google analytics are phased out")]
    public class ConnectingServerListNotification : Event
    {
        /// <summary>
        /// Represents HTTP response code of servers list request. Equals to 0 if request not initiated.
        /// </summary>
        public int ResponseCode { get; set; }

        /// <summary>
        /// Represent if server list actually fetched from cache
        /// </summary>
        public bool FromCache { get; set; }

        /// <summary>
        /// Represents the error type.
        /// </summary>
        public string ErrorName { get; set; }

        /// <summary>
        /// Represents URL suffix to which request to was sent.
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        /// Top-level domain of URL suffix. Should be 'org' or 'int'
        /// </summary>
        public string TopLevelDomain { get; set; }

        /// <summary>
        /// Represents time server took to respond. Approximately equals 'response_end' - 'request_start'
        /// </summary>
        public int ResponseTime { get; set; }

        /// <summary>
        /// Represents number of servers provided in HTTP response.
        /// </summary>
        public int ResponseServerCount { get; set; }

        /// <summary>
        /// Represens technology for which servers were requested. Is not applicable for GUI app.
        /// </summary>
        public string Technology { get; set; }

        /// <summary>
        /// Represens protocol for which servers were requested. Is not applicable for GUI app.
        /// </summary>
        public string Protocol { get; set; }

        /// <summary>
        /// Time that it took to determine which host we need to reach out
        /// </summary>
        public int DnsResolveTime { get; set; }

        /// <summary>
        /// Technology and Protocol are not constructor arguments and stay null unless set
        /// afterwards.
        /// </summary>
        public ConnectingServerListNotification(int responseCode, bool fromCache, string errorName, string domain, string topLevelDomain, int responseTime, int responseServerCount, int dnsResolveTime)
        {
            ResponseCode = responseCode;
            FromCache = fromCache;
            ErrorName = errorName;
            Domain = domain;
            TopLevelDomain = topLevelDomain;
            ResponseTime = responseTime;
            ResponseServerCount = responseServerCount;
            DnsResolveTime = dnsResolveTime;
        }
    }
}
