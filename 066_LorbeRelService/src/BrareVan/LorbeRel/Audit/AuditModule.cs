using Autofac;

namespace BrareVan.LorbeRel.Audit;

/// <summary>
/// The service's container adds it; no part holds an audit piece for it to register, so it
/// registers nothing.
/// </summary>
public class AuditModule : Module
{
}
