/*
 * Immutable description of an available update: title, description, the path of the update file
 * and the source that reported it.
 */
using LorbeRel.Core.Interfaces.Updates.Models;

namespace LorbeRel.Core.Models.Updates;

public class Update
{
    public Update(string title, string description, string updateFilePath, UpdateNotificationSource source)
    {
        Title = title;
        Description = description;
        UpdateFilePath = updateFilePath;
        Source = source;
    }

    public string Title { get; }
    public string Description { get; }
    public string UpdateFilePath { get; }
    public UpdateNotificationSource Source { get; }
}
