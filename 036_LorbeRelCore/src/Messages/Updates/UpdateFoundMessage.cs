/*
 * Announces a found update with its title, description and file path, all fixed at construction;
 * the type carries a bare Obsolete attribute with no message.
 */
using System;

namespace LorbeRel.Core.Messages.Updates
{
    [Obsolete]
    public struct UpdateFoundMessage
    {
        public UpdateFoundMessage(string updateTitle, string updateDescription, string updateFilePath)
        {
            UpdateTitle = updateTitle;
            UpdateDescription = updateDescription;
            UpdateFilePath = updateFilePath;
        }

        public string UpdateTitle { get; }
        public string UpdateDescription { get; }
        public string UpdateFilePath { get; }

    }
}
