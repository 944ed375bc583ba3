/*
 * Collects the fields of one analytics event: category, action, label and value, plus optional
 * connection, error, domain, timing and setting details. The constructors turn absent optional
 * strings into empty strings, while the nullable ints stay null when unknown. Equality compares
 * the properties by value, so two separately built events with the same fields count as equal, and
 * ToString renders each field quoted. FormatServerName is a static helper that cuts a domain down
 * to its first label.
 */
using System;
using System.Linq;
using LorbeRel.Shared;

namespace LorbeRel.Core.Models.Analytics
{
    /// <summary>
    /// Mutable bag of analytics fields; every property has a public setter, so callers can fill in
    /// details such as Server after using the short constructor.
    /// </summary>
    public class AnalyticsParameters
    {
        /// <summary>
        /// Short form for simple events: category and action are stored as given, even if null,
        /// while label uses ?? and state and provider version go through IsNullOrEmpty, so each
        /// becomes string.Empty when absent. Example: new AnalyticsParameters("c", "a") gives Label
        /// "", Value null and Server "".
        /// </summary>
        public AnalyticsParameters(string category, string action, string label = null, int? value = null, string state = null, string vpnProviderVersion = null)
        {
            Category = category;
            Action = action;
            Label = label ?? string.Empty;
            Value = value;
            Server = string.Empty;
            Technology = string.Empty;
            Protocol = string.Empty;
            ServerGroups = string.Empty;
            Recommended = string.Empty;
            Auto = string.Empty;
            UI = string.Empty;
            ErrorName = string.Empty;
            Domain = string.Empty;
            TopLevelDomain = string.Empty;
            ContentExists = string.Empty;
            // The numeric extras start null rather than 0, so ToString prints them as empty and
            // Equals keeps unknown apart from zero.
            ResponseTime = null;
            ResponseServerCount = null;
            Counter = null;
            SettingValue = string.Empty;
            SettingMode = string.Empty;
            State = state.IsNullOrEmpty() ? string.Empty : state;
            VPNProviderVersion = vpnProviderVersion.IsNullOrEmpty() ? string.Empty : vpnProviderVersion;
        }

        /// <summary>
        /// Full form: every string argument, including category and action, becomes string.Empty
        /// when IsNullOrEmpty reports it absent, while the four int? arguments pass through
        /// unchanged. serverGroup feeds ServerGroups and serverName feeds Server.
        /// </summary>
        public AnalyticsParameters(string category, string action, string label, int? value, string auto, string technology,
            string protocol, string serverGroup, string serverName, string recommended, string ui,
            string errorName = null, string domain = null, string topLevelDomain = null, string contentExists = null,
            int? responseTime = null, int? responseServerCount = null, int? counter = null, string settingValue = null, string settingMode = null,
            string state = null, string vpnProviderVersion = null)
        {
            Category = category.IsNullOrEmpty() ? string.Empty : category;
            Action = action.IsNullOrEmpty() ? string.Empty : action;
            Label = label.IsNullOrEmpty() ? string.Empty : label;
            Value = value;
            Auto = auto.IsNullOrEmpty() ? string.Empty : auto;
            Technology = technology.IsNullOrEmpty() ? string.Empty : technology;
            Protocol = protocol.IsNullOrEmpty() ? string.Empty : protocol;
            ServerGroups = serverGroup.IsNullOrEmpty() ? string.Empty : serverGroup;
            Server = serverName.IsNullOrEmpty() ? string.Empty : serverName;
            Recommended = recommended.IsNullOrEmpty() ? string.Empty : recommended;
            UI = ui.IsNullOrEmpty() ? string.Empty : ui;
            ErrorName = errorName.IsNullOrEmpty() ? string.Empty : errorName;
            Domain = domain.IsNullOrEmpty() ? string.Empty : domain;
            TopLevelDomain = topLevelDomain.IsNullOrEmpty() ? string.Empty : topLevelDomain;
            ContentExists = contentExists.IsNullOrEmpty() ? string.Empty : contentExists;
            ResponseTime = responseTime;
            ResponseServerCount = responseServerCount;
            Counter = counter;
            SettingValue = settingValue.IsNullOrEmpty() ? string.Empty : settingValue;
            SettingMode = settingMode.IsNullOrEmpty() ? string.Empty : settingMode;
            State = state.IsNullOrEmpty() ? string.Empty : state;
            VPNProviderVersion = vpnProviderVersion.IsNullOrEmpty() ? string.Empty : vpnProviderVersion;
        }

        public string Category { get; set; }

        public string Action { get; set; }

        public string Label { get; set; }

        public int? Value { get; set; }

        public string Server { get; set; }

        public string Technology { get; set; }

        public string Protocol { get; set; }

        public string ServerGroups { get; set; }

        public string Recommended { get; set; }

        public string Auto { get; set; }

        public string UI { get; set; }

        public string ErrorName { get; set; }

        public string Domain { get; set; }

        public string TopLevelDomain { get; set; }

        public string ContentExists { get; set; }

        public int? ResponseTime { get; set; }

        public int? ResponseServerCount { get; set; }

        public int? Counter { get; set; }

        public string SettingValue { get; set; }

        public string SettingMode { get; set; }

        public string VPNProviderVersion { get; set; }

        public string State { get; set; }

        /// <summary>
        /// Renders each field as Name: "value", printing null ints as empty strings; the provider
        /// version appears under the label ValsaLiaVersion.
        /// </summary>
        public override string ToString() =>
          $"Category: \"{Category}\" Action: \"{Action}\" Label: \"{Label}\" " +
          $"Value: \"{(Value.HasValue ? Value.ToString() : string.Empty)}\" " +
          $"Technology: \"{Technology}\" Protocol: \"{Protocol}\" ServerGroups: \"{ServerGroups}\" Server: \"{Server}\" " +
          $"Recommended: \"{Recommended}\" Auto: \"{Auto}\" UI: \"{UI}\"" +
          $"ErrorName: \"{ErrorName}\" Domain: \"{Domain}\" TopLevelDomain: \"{TopLevelDomain}\" " +
          $"ContentExists: \"{ContentExists}\" ResponseTime: \"{(ResponseTime.HasValue ? ResponseTime.ToString() : string.Empty)}\" " +
          $"ResponseServerCount: \"{(ResponseServerCount.HasValue ? ResponseServerCount.ToString() : string.Empty)}\" " +
          $"Counter: \"{(Counter.HasValue ? Counter.ToString() : string.Empty)}\" SettingValue: \"{SettingValue}\" " +
          $"SettingMode: \"{SettingMode}\" State: \"{State}\" ValsaLiaVersion: \"{VPNProviderVersion}\" ";

        /// <summary>
        /// Value equality over all 22 properties: strings compare by content with ==, and nullable
        /// ints are equal when both are null or both hold the same number. A null obj, or one of
        /// any other type, fails the type test and yields false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is AnalyticsParameters analyticsObject))
            {
                return false;
            }

            return Category == analyticsObject.Category && Action == analyticsObject.Action
                && Value == analyticsObject.Value && Server == analyticsObject.Server
                && Technology == analyticsObject.Technology && Protocol == analyticsObject.Protocol
                && ServerGroups == analyticsObject.ServerGroups && Label == analyticsObject.Label
                && Recommended == analyticsObject.Recommended && Auto == analyticsObject.Auto && UI == analyticsObject.UI
                && ErrorName == analyticsObject.ErrorName && Domain == analyticsObject.Domain
                && TopLevelDomain == analyticsObject.TopLevelDomain && ContentExists == analyticsObject.ContentExists
                && ResponseTime == analyticsObject.ResponseTime && ResponseServerCount == analyticsObject.ResponseServerCount
                && Counter == analyticsObject.Counter && SettingValue == analyticsObject.SettingValue
                && SettingMode == analyticsObject.SettingMode && State == analyticsObject.State
                && VPNProviderVersion == analyticsObject.VPNProviderVersion;
        }

        /// <summary>
        /// Combines the properties into a ValueTuple hash, so instances that Equals treats as equal
        /// produce equal hashes.
        /// </summary>
        public override int GetHashCode() =>
          (Category, Action, Value, Server, Technology, Protocol, Server, Label, Auto, Recommended, UI, ErrorName,
              Domain, TopLevelDomain, ContentExists, ResponseTime, ResponseServerCount, Counter, SettingValue, SettingMode, State, VPNProviderVersion).GetHashCode();


        /// <summary>
        /// Keeps the text before the first dot: "srv1.a.b" becomes "srv1", and a name without dots
        /// comes back whole. Null input returns null through ?., and an empty string returns an
        /// empty string, since Split yields one empty element.
        /// </summary>
        public static string FormatServerName(string domainName)
        {
            return domainName?.Split('.').FirstOrDefault();
        }
    }
}
