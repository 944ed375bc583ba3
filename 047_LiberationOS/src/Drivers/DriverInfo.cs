using System;

namespace Liberation.OS.Drivers
{
    /// <summary>
    /// Where an installed driver's file is and its four-part file version (null when the file
    /// can't be read).
    /// </summary>
    public class DriverInfo
    {
        public DriverInfo(string filePath, Version? fileVersion)
        {
            FilePath = filePath;
            FileVersion = fileVersion;
        }

        public string FilePath { get; }
        public Version? FileVersion { get; }
    }
}
