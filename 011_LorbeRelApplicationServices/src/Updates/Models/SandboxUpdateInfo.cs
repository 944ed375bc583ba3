/*
 * Immutable record of an update's version, optional path, title and description.
 */
#nullable enable
namespace LorbeRel.Application.Services.Updates.Models;

using System;

public record SandboxUpdateInfo(Version Version, string? Path, string Title, string Description);
