/*
 * Reads a System.Version from the file at the given path.
 */
using System;

namespace LorbeRel.Core.Interfaces.Files;

public interface IFileVersionParser
{
    Version GetFileVersion(string filePath);
}
