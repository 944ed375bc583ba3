/*
 * Value-type record event holding one device IP string, compared by value.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public record struct MeshnetAllowAlwaysAcceptFilesMessage(string DeviceIp) : IBaseEvent;
