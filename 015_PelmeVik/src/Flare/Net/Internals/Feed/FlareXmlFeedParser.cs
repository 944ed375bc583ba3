/*
 * Turns the update feed XML into Channel models. Each channel element under the root becomes a
 * Channel with its releases, its deprecated versions and an optional minimum release version. A
 * missing required element or attribute, or a version that won't parse, throws FlareException.
 * Optional attributes read as an empty string and are then skipped or left at the model defaults.
 * Release and deprecated-version sequences are built lazily, and AddRange inside ParseChannel
 * enumerates them right away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelmeVik.Flare.Net.Internals.Feed.Models;
using PelmeVik.Flare.Net.Internals.Utility;
#nullable enable
namespace PelmeVik.Flare.Net.Internals.Feed
{
	using Update = PelmeVik.Flare.Net.Internals.Feed.Models.Update;

	internal class FlareXmlFeedParser
	{
		private const string DefaultTestChannel = "default";

		public IEnumerable<Channel> Parse(string content)
		{
			XElement element = XElement.Parse(content);
			// Select is lazy, so channels are parsed only when the caller enumerates the result.
			return element.Elements("channel").Select(ParseChannel);
		}

		private static Channel ParseChannel(XElement channel)
		{
			string name = ParseChannelName(channel);
			// Title and description must exist as child elements; a missing one throws
			// FlareException.
			string title = GetRequiredElementValue(channel, "title");
			string description = GetRequiredElementValue(channel, "description");
			Channel result = new Channel(name)
			{
				Title = title, 
				Description = description
			};
			string minimumReleaseVersion = GetOptionalAttributeValue(channel, "minReleaseVersion");
			// An absent minReleaseVersion leaves the default 0.0, which no user version is below,
			// so no release becomes required.
			if (!string.IsNullOrEmpty(minimumReleaseVersion))
			{
				result.MinimumReleaseVersion = ParseVersion(minimumReleaseVersion);
			}
			result.Releases.AddRange(ParseReleases(channel));
			result.DeprecatedReleases.AddRange(ParseDeprecatedReleases(channel));
			return result;
		}

		private static string ParseChannelName(XElement channel)
		{
			string optionalValue = GetOptionalAttributeValue(channel, "name");
			// A missing, empty or whitespace name falls back to "default", the channel
			// UpdateFinder also looks up when the user's channel is absent.
			if (string.IsNullOrWhiteSpace(optionalValue))
			{
				return "default";
			}
			return optionalValue;
		}

		private static IEnumerable<Version> ParseDeprecatedReleases(XElement channel)
		{
			XElement? deprecatedReleases = channel.Element("deprecatedReleases");
			if (deprecatedReleases != null)
			{
				return from i in deprecatedReleases.Elements("version")
					select ParseVersion(i.Value);
			}
			return new Version[0];
		}

		private static IEnumerable<Release> ParseReleases(XElement channel)
		{
			Release ParseRelease(XElement release)
			{
				string title = GetRequiredElementValue(release, "title");
				string description = GetRequiredElementValue(release, "description");
				Version version = ParseVersion(GetRequiredElementValue(release, "version"));
				Update update = ParseUpdate(GetRequiredChildElement(release, "update"));
				Release result = new Release(version, update)
				{
					Title = title, 
					Description = description
				};
				string minimumOsVersion = GetOptionalAttributeValue(release, "minOSVersion");
				if (!string.IsNullOrEmpty(minimumOsVersion))
				{
					result.MinimumOsVersion = ParseVersion(minimumOsVersion);
				}
				return result;
			}
			// GetRequiredChildElement throws when releases is missing, so a channel must carry
			// that element even if it holds no release.
			XElement? releasesElement = GetRequiredChildElement(channel, "releases");
			if (releasesElement != null)
			{
				return from release in releasesElement.Elements("release")
					select ParseRelease(release);
			}
			return new Release[0];
		}

		private static Update ParseUpdate(XElement update)
		{
			string url = GetRequiredAttributeValue(update, "url");
			string length = GetOptionalAttributeValue(update, "length");
			string hash = GetOptionalAttributeValue(update, "hash");
			string arguments = GetOptionalAttributeValue(update, "arguments");
			return new Update(new Uri(url), ParseReliabilityOptions(length, hash))
			{
				Arguments = arguments
			};
		}

		private static ReliabilityOptions ParseReliabilityOptions(string length, string hash)
		{
			// With neither attribute present, the options keep Length 0 and a null Hash.
			if (string.IsNullOrEmpty(length) && string.IsNullOrEmpty(hash))
			{
				return new ReliabilityOptions();
			}
			ReliabilityOptions reliabilityOptions = new ReliabilityOptions();
			if (!string.IsNullOrEmpty(length))
			{
				// A non-numeric length throws the FormatException from int.Parse, not
				// FlareException.
				reliabilityOptions.Length = int.Parse(length);
			}
			// An absent hash is stored here as an empty string, because GetOptionalAttributeValue
			// returns "" rather than null.
			reliabilityOptions.Hash = hash;
			return reliabilityOptions;
		}

		private static Version ParseVersion(string versionString)
		{
			// Version.TryParse needs two to four numeric parts, so "2.1" parses but "2" fails and
			// throws FlareException.
			if (!Version.TryParse(versionString, out Version result))
			{
				throw new FlareException("Invalid version format: " + versionString + ".");
			}
			return result;
		}

		private static string GetOptionalAttributeValue(XElement element, string name)
		{
			XAttribute? attribute = element.Attribute(name);
			if (attribute == null)
			{
				// Returns an empty string for a missing attribute, which callers treat the same as
				// an empty value.
				return "";
			}
			return attribute.Value;
		}

		private static string GetRequiredAttributeValue(XElement element, string name)
		{
			XAttribute? attribute = element.Attribute(name);
			if (attribute == null)
			{
				throw new FlareException($"Attribute named {name} is required on element {element.Name}.");
			}
			return attribute.Value;
		}

		private static XElement GetRequiredChildElement(XElement element, string childName)
		{
			XElement? child = element.Element(childName);
			if (child == null)
			{
				throw new FlareException($"Element named {childName} not found inside element {element.Name}.");
			}
			return child;
		}

		private static string GetRequiredElementValue(XElement element, string name)
		{
			return GetRequiredChildElement(element, name).Value;
		}
	}
}
