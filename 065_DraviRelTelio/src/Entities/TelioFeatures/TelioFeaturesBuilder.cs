/*
 * Collects feature sections in a dictionary keyed by section name and serializes them into one
 * JSON config string. Each Add method writes its section and returns the builder, so calls can be
 * chained. Writing a section that already exists replaces it, so the two AddNurse overloads
 * overwrite each other and only the last one called survives. The static helpers build the
 * Wireguard and QoS fragments that are passed back in through AddWireguard and the longer AddNurse
 * overload.
 */
using System.Collections.Generic;
using DraviRel.Telio.Results;

namespace DraviRel.Telio.Entities.TelioFeatures
{
    public class TelioFeaturesBuilder
    {
        /// <summary>
        /// Values are either typed feature objects or nested dictionaries; both are serialized by
        /// ToJson in BuildJsonConfig.
        /// </summary>
        private readonly Dictionary<string, object> _features = new Dictionary<string, object>();

        public TelioFeaturesBuilder AddLana(string eventPath, bool isProd)
        {
            _features["lana"] = new TelioLanaFeature(eventPath, isProd);
            return this;
        }

        /// <summary>
        /// Writes a typed nurse object that holds only the fingerprint; this replaces any nurse
        /// section written by the other overload.
        /// </summary>
        public TelioFeaturesBuilder AddNurse(string fingerprint)
        {
            _features["nurse"] = new TelioNurseFeature(fingerprint);
            return this;
        }

        /// <summary>
        /// The flag only selects the priority list that TelioPathsFeature builds.
        /// </summary>
        public TelioFeaturesBuilder AddPaths(bool udpHolePuchEnabled)
        {
            _features["paths"] = new TelioPathsFeature(udpHolePuchEnabled);
            return this;
        }

        /// <summary>
        /// Nurse with its heartbeat intervals and, when given, the QoS analytics part.
        /// </summary>
        public TelioFeaturesBuilder AddNurse(string fingerprint, Dictionary<string, object> qos,
            int initialHeartbeatIntervalMs, int heartbeatIntervalMs)
        {
            // A dictionary instead of TelioNurseFeature, so the interval keys and the optional qos
            // part can be added next to the fingerprint.
            var nurse = new Dictionary<string, object>
            {
                ["fingerprint"] = fingerprint,
                ["initial_heartbeat_interval"] = initialHeartbeatIntervalMs,
                ["heartbeat_interval"] = heartbeatIntervalMs
            };
            // When qos is null the key is left out entirely rather than written as null; an empty
            // dictionary from BuildQosFeature gives an empty qos object.
            if (qos != null)
            {
                nurse["qos"] = qos;
            }

            _features["nurse"] = nurse;
            return this;
        }

        /// <summary>
        /// QoS analytics with the library's own defaults.
        /// </summary>
        public static Dictionary<string, object> BuildQosFeature()
            => new Dictionary<string, object>();

        /// <summary>
        /// Example: (25, 5, 10) gives
        /// {"persistent_keepalive":{"proxying":25,"direct":5,"stun":10}}.
        /// </summary>
        public static Dictionary<string, object> BuildWireguardFeature(int wireguardProxyingKeepAliveValue,
            int wireguardDirectKeepAliveValue, int wireguardStunKeepAliveValue)
            => new Dictionary<string, object>
            {
                ["persistent_keepalive"] = new Dictionary<string, object>
                {
                    ["proxying"] = wireguardProxyingKeepAliveValue,
                    ["direct"] = wireguardDirectKeepAliveValue,
                    ["stun"] = wireguardStunKeepAliveValue
                }
            };

        public TelioFeaturesBuilder AddWireguard(Dictionary<string, object> wireguard)
        {
            _features["wireguard"] = wireguard;
            return this;
        }

        /// <summary>
        /// Direct peer-to-peer connections.
        /// </summary>
        public TelioFeaturesBuilder AddDirect()
        {
            // An empty object, so the direct key is present but carries no settings of its own.
            _features["direct"] = new Dictionary<string, object>();
            return this;
        }

        /// <summary>
        /// The three values are written as given, with no unit conversion or range check.
        /// </summary>
        public TelioFeaturesBuilder AddDerp(int tcpKeepAlive, int derpKeepAlive, bool enablePolling)
        {
            _features["derp"] = new Dictionary<string, object>
            {
                ["tcp_keepalive"] = tcpKeepAlive,
                ["derp_keepalive"] = derpKeepAlive,
                ["enable_polling"] = enablePolling
            };
            return this;
        }

        /// <summary>
        /// The parameter is named in seconds and is stored under rtt_seconds without conversion.
        /// </summary>
        public TelioFeaturesBuilder AddLinkDetection(int noNetRttTimeoutSeconds)
        {
            _features["link_detection"] = new Dictionary<string, object>
            {
                ["rtt_seconds"] = noNetRttTimeoutSeconds
            };
            return this;
        }

        /// <summary>
        /// Can be called any number of times; each result reflects the sections added so far.
        /// </summary>
        public string BuildJsonConfig()
            => _features.ToJson();

        public override string ToString()
            => BuildJsonConfig();
    }
}
