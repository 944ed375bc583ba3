using Autofac;

namespace BrareVan.LorbeRel.WebSockets.Modules;

/// <summary>
/// The service's container adds it; no part holds a web socket piece for it to register, so it
/// registers nothing.
/// </summary>
public class WebSocketModule : Module
{
}
