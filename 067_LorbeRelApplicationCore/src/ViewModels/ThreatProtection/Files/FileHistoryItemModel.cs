/*
 * Holds one file history row: its Id, name, extension, status and action values, and its
 * FileActivityDetails model.
 */
namespace LorbeRel.Application.Core.ViewModels.ThreatProtection.Files;

using System;

using LorbeRel.Core.Models.ThreatProtection;

public class FileHistoryItemModel
{
    public Guid Id { get; set; }

    public string FileName { get; set; }

    public string FileExtension { get; set; }

    public FileHistoryItemStatusTypes Status { get; set; }

    public FileHistoryItemActionTypes Action { get; set; }

    public FileActivityDetails Model { get; set; }
}
