// Stand-in for the DalroFen file-transfer library (outside code no part holds).
using System;
using System.Collections.Generic;

namespace BrareVan.DalroFen;

/// <summary>
/// A transfer to accept and the files of it to download.
/// </summary>
public record AcceptTransferInfo(Guid Id, IReadOnlyList<string> FileIds);
