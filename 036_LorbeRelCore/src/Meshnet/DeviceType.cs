/*
 * Meshnet device kinds with explicit values 0 to 6, after which the members continue implicitly
 * from Laptop at 7 to Workstation at 13.
 */
namespace LorbeRel.Core.Meshnet;

public enum DeviceType
{
    Unknown = 0,
    Windows = 1,
    MacOs = 2,
    Linux = 3,
    Android = 4,
    Ios = 5,
    AndroidTv = 6,

    // Members the application's callers use
    Laptop,
    Phone,
    Router,
    Server,
    Tablet,
    Tv,
    Workstation
}
