/*
 * One row of the file history list: the file's id, name and extension, its status and action
 * values, and the FileActivityDetails it was built from, held in Model.
 */
using System;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.Files
{
    public class FileHistoryItemModel
    {
        public Guid Id { get; set; }
        public string FileName { get; set; }
        public string FileExtension { get; set; }
        public FileHistoryItemStatusTypes Status { get; set; }
        public FileHistoryItemActionTypes Action { get; set; }
        public FileActivityDetails Model { get; set; }
    }
}
