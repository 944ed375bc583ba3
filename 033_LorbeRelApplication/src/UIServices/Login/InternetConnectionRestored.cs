using MediatR;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.UIServices.Login;

/// <summary>
/// Event indicating that internet connection has been restored
/// after a period of being offline.
/// </summary>
public sealed record InternetConnectionRestored : IBaseEvent;
