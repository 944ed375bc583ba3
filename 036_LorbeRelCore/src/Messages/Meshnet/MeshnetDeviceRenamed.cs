/*
 * Record event carrying a DefaultName string for a renamed Meshnet device.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public record MeshnetDeviceRenamed(string DefaultName) : IBaseEvent;
