/*
 * Empty event whose type alone signals a change to the release-notes display setting.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Updates
{
    public sealed class ShowReleaseNotesSettingsUpdated : IEvent
    {
    }
}
