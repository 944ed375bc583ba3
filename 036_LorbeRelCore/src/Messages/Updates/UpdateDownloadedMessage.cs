/*
 * Announces a downloaded update with its title, description, local file path and an
 * UpdateNotificationSource; every value is fixed at construction, and the type is marked Obsolete.
 */
using LorbeRel.Core.Interfaces.Updates.Models;
using System;

namespace LorbeRel.Core.Messages.Updates
{
    [Obsolete("Remove when updater service is fully operational and we no longer need sandbox fallback \\o/")]
    public struct UpdateDownloadedMessage
    {
        /// <summary>
        /// Takes the same title, description and path as UpdateFoundMessage, plus the source.
        /// </summary>
        public UpdateDownloadedMessage(string updateTitle, string updateDescription, string updateFilePath, UpdateNotificationSource updateNotificationSource)
        {
            UpdateTitle = updateTitle;
            UpdateDescription = updateDescription;
            UpdateFilePath = updateFilePath;
            UpdateNotificationSource = updateNotificationSource;
        }

        public string UpdateTitle { get; }
        public string UpdateDescription { get; }
        public string UpdateFilePath { get; }
        public UpdateNotificationSource UpdateNotificationSource { get; }
    }
}
