/*
 * Holds the details of one server connection: city, country, domain, group, IP address, plus enums
 * for protocol, server list source, selection rule, technology and connection trigger. Every
 * property stays settable after construction.
 */
using FendaTo.BridaLia.Enums;

namespace FendaTo.BridaLia
{
    public class ServerInfo
    {
        public string City { get; set; }
        public string Country { get; set; }
        public string Domain { get; set; }
        public string Group { get; set; }
        public string Ip { get; set; }
        public Protocol Protocol { get; set; }
        public ServerListSource ServerListSource { get; set; }
        public ServerSelectionRule ServerSelectionRule { get; set; }
        public Technology Technology { get; set; }
        public ConnectionTrigger ConnectionTrigger { get; set; }

        /// <summary>
        /// Arguments map to properties in order, and the parameter spelled county fills Country.
        /// Nothing is validated, so nulls and enum values are stored as given.
        /// </summary>
        public ServerInfo(string city, string county, string domain,
            string group, string ip, Protocol protocol,
            ServerListSource serverListSource,
            ServerSelectionRule serverSelectionRule, Technology technology,
            ConnectionTrigger connectionTrigger)
        {
            City = city;
            Country = county;
            Domain = domain;
            Group = group;
            Ip = ip;
            Protocol = protocol;
            ServerListSource = serverListSource;
            ServerSelectionRule = serverSelectionRule;
            Technology = technology;
            ConnectionTrigger = connectionTrigger;
        }
    }
}
