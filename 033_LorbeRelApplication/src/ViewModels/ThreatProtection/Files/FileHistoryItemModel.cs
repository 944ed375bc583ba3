/*
 * One row of file activity history: an Id, a name and an extension, three enum-valued states for
 * status, action and display status, and the related FileActivityDetails record kept in Model.
 */
using System;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Application.Core.ViewModels.ThreatProtection.Files;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Files
{
    public class FileHistoryItemModel
    {
        public Guid Id { get; set; }
        public string FileName { get; set; }

        public string FileExtension { get; set; }

        public FileHistoryItemStatusTypes Status { get; set; }

        public FileHistoryItemActionTypes Action { get; set; }

        public FileHistoryItemDisplayStatusTypes DisplayStatus { get; set; }
        public FileActivityDetails Model { get; set; }
    }
}
