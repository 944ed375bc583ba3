/*
 * Converts update feed XML into Channel, Release and Update models. Each direct channel child of
 * the root becomes a Channel. Inside it, a required releases element yields releases and an
 * optional deprecatedReleases element yields version numbers. A missing required element or
 * attribute throws FlareException. An absent optional attribute reads as an empty string and is
 * skipped, which leaves the model default. Version strings go through ParseVersion, so a bad
 * version also raises FlareException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Flare.Net.Internals.Feed.Models;
using Flare.Net.Internals.Utility;
using Channel = Flare.Net.Internals.Feed.Models.Channel;
using Release = Flare.Net.Internals.Feed.Models.Release;
using Update = Flare.Net.Internals.Feed.Models.Update;

namespace Flare.Net.Internals.Feed
{
    internal class FlareXmlFeedParser
    {
        /// <summary>
        /// Same value as FlareConsts.DefaultChannelName, used when a channel has no name attribute
        /// or a blank one.
        /// </summary>
        private const string DefaultTestChannel = "default";

        public IEnumerable<Channel> Parse(string content)
        {
            var channels = XElement.Parse(content).Elements("channel");
            // XElement.Parse throws at once for malformed XML, but the Select is deferred, so
            // channel contents are only parsed and validated when the result is enumerated.
            return channels.Select(ParseChannel);
        }

        private static Channel ParseChannel(XElement channel)
        {
            var channelName = ParseChannelName(channel);
            var title = GetRequiredElementValue(channel, "title");
            var description = GetRequiredElementValue(channel, "description");
            // Title and description are required child elements even though the Channel
            // constructor only demands a name.
            var flareChannel = new Channel(channelName) {Title = title, Description = description};

            var minReleaseVersion = GetOptionalAttributeValue(channel, "minReleaseVersion");
            // An absent or empty minReleaseVersion keeps the model's 0.0 default.
            if (!string.IsNullOrEmpty(minReleaseVersion))
                flareChannel.MinimumReleaseVersion = ParseVersion(minReleaseVersion);

            // AddRange enumerates immediately, so every release and deprecated version is parsed
            // and validated before the channel is returned.
            flareChannel.Releases.AddRange(ParseReleases(channel));
            flareChannel.DeprecatedReleases.AddRange(ParseDeprecatedReleases(channel));
            return flareChannel;
        }

        private static string ParseChannelName(XElement channel)
        {
            var name = GetOptionalAttributeValue(channel, "name");
            // For example, name="" and name="  " both map to "default".
            if (string.IsNullOrWhiteSpace(name)) return DefaultTestChannel;
            return name;
        }

        private static IEnumerable<Version> ParseDeprecatedReleases(XElement channel)
        {
            var deprecatedReleases = channel.Element("deprecatedReleases");
            // A missing deprecatedReleases element means no deprecated versions rather than an
            // error.
            if (deprecatedReleases == null) return new Version[] {};

            // The text of each version element must parse, e.g. "1.4.2"; "1.x" throws
            // FlareException when AddRange enumerates it.
            var versions = deprecatedReleases.Elements("version").Select(i => ParseVersion(i.Value));
            return versions;
        }

        private static IEnumerable<Release> ParseReleases(XElement channel)
        {
            Release ParseRelease(XElement release)
            {
                var title = GetRequiredElementValue(release, "title");
                var description = GetRequiredElementValue(release, "description");
                var version = ParseVersion(GetRequiredElementValue(release, "version"));
                // The update child is required, and ParseUpdate also requires its url attribute.
                var update = ParseUpdate(GetRequiredChildElement(release, "update"));

                var flareRelease = new Release(version, update) {Title = title, Description = description};

                var minOsVersion = GetOptionalAttributeValue(release, "minOSVersion");
                // Without minOSVersion the release keeps its 0.0 default.
                if (!string.IsNullOrEmpty(minOsVersion)) flareRelease.MinimumOsVersion = ParseVersion(minOsVersion);

                return flareRelease;
            }

            // Unlike deprecatedReleases, a missing releases element throws, so every channel must
            // contain it, even with no release children.
            var releases = GetRequiredChildElement(channel, "releases");
            return releases?.Elements("release").Select(ParseRelease) ?? new Release[] { };
        }

        private static Update ParseUpdate(XElement update)
        {
            var url = GetRequiredAttributeValue(update, "url");
            var length = GetOptionalAttributeValue(update, "length");
            var hash = GetOptionalAttributeValue(update, "hash");
            var arguments = GetOptionalAttributeValue(update, "arguments");
            var silent = GetOptionalAttributeValue(update, "silent");

            // new Uri throws UriFormatException for a relative or malformed url. Arguments becomes
            // an empty string when the attribute is absent.
            var flareUpdate = new Update(new Uri(url), ParseReliabilityOptions(length, hash)) {Arguments = arguments};

            // Without a silent attribute, SilentUpdateVersionMin stays null.
            if (!string.IsNullOrWhiteSpace(silent)) flareUpdate.SilentUpdateVersionMin = new Version(silent);

            return flareUpdate;
        }

        private static ReliabilityOptions ParseReliabilityOptions(string length, string hash)
        {
            // With neither attribute present the result has Length 0 and a null Hash.
            if (string.IsNullOrEmpty(length) && string.IsNullOrEmpty(hash)) return new ReliabilityOptions();

            var reliabilityOptions = new ReliabilityOptions();
            // Length must be a plain integer; int.Parse throws FormatException for text such as
            // "10MB". When length is given but hash is not, Hash becomes an empty string rather
            // than null.
            if (!string.IsNullOrEmpty(length)) reliabilityOptions.Length = int.Parse(length);
            reliabilityOptions.Hash = hash;
            return reliabilityOptions;
        }

        private static Version ParseVersion(string versionString)
        {
            if (!Version.TryParse(versionString, out var version))
                throw new FlareException($"Invalid version format: {versionString}.");
            return version;
        }

        private static string GetOptionalAttributeValue(XElement element, string name)
        {
            var attr = element.Attribute(name);
            // An absent attribute reads as string.Empty, never null, which is why callers test
            // with IsNullOrEmpty.
            return attr == null ? string.Empty : attr.Value;
        }

        private static string GetRequiredAttributeValue(XElement element, string name)
        {
            var attr = element.Attribute(name);
            if (attr == null) throw new FlareException($"Attribute named {name} is required on element {element.Name}.");
            return attr.Value;
        }

        private static XElement GetRequiredChildElement(XElement element, string childName)
        {
            var child = element.Element(childName);
            if (child == null)
                throw new FlareException($"Element named {childName} not found inside element {element.Name}.");
            return child;
        }

        private static string GetRequiredElementValue(XElement element, string name)
        {
            return GetRequiredChildElement(element, name).Value;
        }
    }
}
