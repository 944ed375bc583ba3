// Stand-in for the DalroFen file-transfer library (outside code no part holds).
using System;

namespace BrareVan.DalroFen.Common;

/// <summary>
/// One file of a pending transfer, as shown in its details.
/// </summary>
public class TransferDetailedFile
{
    public Guid TransferId { get; set; }

    public string FileId { get; set; } = string.Empty;

    public string FileName { get; set; } = string.Empty;

    public long Size { get; set; }
}
