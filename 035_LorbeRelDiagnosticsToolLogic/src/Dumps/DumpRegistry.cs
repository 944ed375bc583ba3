/*
 * Reads and writes the Windows Error Reporting LocalDumps subkey for one executable under
 * HKEY_LOCAL_MACHINE, so writes need administrator rights.
 */
using Microsoft.Win32;
using System;

namespace LorbeRel.DiagnosticsTool.Logic.Dumps;

public class DumpRegistry
{
    private const string DumpsRegistryNode = @"SOFTWARE\Microsoft\Windows\Windows Error Reporting\LocalDumps";

    public void SetDump(string executableName, string dumpsFolder)
    {
        using var subkey = CreateDumpsSubkey(executableName);

        // ReSharper disable StringLiteralTypo
        subkey.SetValue("DumpFolder", dumpsFolder);
        // LocalDumps reads DumpType 2 as a full memory dump and DumpCount 1 as keeping a single
        // dump in the folder.
        subkey.SetValue("DumpType", 2, RegistryValueKind.DWord);
        subkey.SetValue("DumpCount", 1, RegistryValueKind.DWord);
        subkey.Close();
    }

    public bool IsDumpsEnabled(string executableName, string dumpsFolder)
    {
        using var subkey = GetDumpsSubkey(executableName);
        // A missing key or DumpFolder value counts as not enabled. The comparison is ordinal and
        // case-sensitive, so a path that differs only in case counts as different and is written
        // again.
        return subkey is not null &&
               subkey.GetValue("DumpFolder", "").Equals(dumpsFolder);
    }

    private static RegistryKey GetDumpsSubkey(string exeName)
    {
        return Registry.LocalMachine.OpenSubKey($@"{DumpsRegistryNode}\{exeName}");
    }

    private static RegistryKey CreateDumpsSubkey(string exeName)
    {
        return Registry.LocalMachine.CreateSubKey($@"{DumpsRegistryNode}\{exeName}");
    }
}
