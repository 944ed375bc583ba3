using LorbeRel.Resources;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;

namespace LorbeRel.Application.Services.Settings;

/// <summary>
/// Data model for billing alert that encapsulates all display logic
/// </summary>
public sealed record BillingAlertModel(
    TranslationKeys HeaderKey,
    TranslationKeys BodyKey,
    TranslationKeys ButtonTextKey,
    string ButtonLink,
    string AnalyticsLabel,
    string ActionAnalyticsLabel,
    AlertType AlertType);
