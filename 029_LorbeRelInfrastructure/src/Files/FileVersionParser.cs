using System;
using System.Diagnostics;
using LorbeRel.Core.Interfaces.Files;

namespace LorbeRel.Infrastructure.Files;

public class FileVersionParser : IFileVersionParser
{
    public Version GetFileVersion(string filePath) =>
        Version.TryParse(VersionStringParser(FileVersionInfo.GetVersionInfo(filePath)), out var fileVersion)
            ? fileVersion
            : new Version("0.0.0.0");

    private string VersionStringParser(FileVersionInfo fileVersionInfo) =>
        $"{fileVersionInfo.FileMajorPart}.{fileVersionInfo.FileMinorPart}.{fileVersionInfo.FileBuildPart}.{fileVersionInfo.FilePrivatePart}";
}
