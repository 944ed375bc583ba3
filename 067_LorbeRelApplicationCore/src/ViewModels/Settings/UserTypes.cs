/*
 * Classifies a user as new, expired or active.
 */
namespace LorbeRel.Application.Core.ViewModels.Settings;

public enum UserTypes
{
    New,
    Expired,
    Active
}
