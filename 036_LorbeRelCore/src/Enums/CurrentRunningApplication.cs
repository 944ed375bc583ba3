/*
 * Names the two running applications with the fixed values 0 and 1.
 */
namespace LorbeRel.Core.Enums;


public enum CurrentRunningApplication
{
    WindowsApp = 0,
    WindowsService = 1
}
