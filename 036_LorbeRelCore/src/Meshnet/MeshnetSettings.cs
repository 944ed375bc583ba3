/*
 * Groups Meshnet link strings and a list of device types, with the section key kept as a constant.
 */
namespace LorbeRel.Core.Meshnet;

public class MeshnetSettings
{
    /// <summary>
    /// Constant key "Meshnet"; because it is const, its value is compiled into the callers that
    /// reference it.
    /// </summary>
    public const string SectionName = "Meshnet";
    /// <summary>
    /// Because of required, code that creates this with new must set every property in its object
    /// initializer, or compilation fails.
    /// </summary>
    public required string LinkDeviceUrl { get; set; }
    public required string AddExternalDeviceUrl { get; set; }
    public required string FileSharingPermissionsUrl { get; set; }
    public required string TrafficRoutingPermissionsUrl { get; set; }
    public required string RemoteAccessPermissionsUrl { get; set; }
    public required string LocalNetworkAccessUrl { get; set; }
    public required string HowToShareFilesUrl { get; set; }
    public required string BenefitsOfFileSharingOverMeshnetUrl { get; set; }
    public required string WhatTrafficRoutingIsUrl { get; set; }
    public required string HowToUseTrafficRoutingUrl { get; set; }
    public required string MeshnetDocumentationUrl { get; set; }
    public required string RemoteFilesAndMediaAccessUrl { get; set; }
    public required string SunsetUrl { get; set; }
    public required DeviceType[] PlatformsToTriggerFileTransferNotification { get; set; }
}
