/*
 * Event record carrying the IP address of a connected Meshnet client.
 */
using System.Net;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public record MeshnetClientConnectedEvent(IPAddress ClientIp) : IBaseEvent;
