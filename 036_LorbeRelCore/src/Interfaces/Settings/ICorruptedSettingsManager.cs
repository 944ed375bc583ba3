/*
 * Reports whether settings were restored or fully corrupted, and resets that state.
 */
namespace LorbeRel.Core.Interfaces.Settings
{
    public interface ICorruptedSettingsManager
    {
        bool WasRestored();
        bool WasFullyCorrupted();
        void Reset();
    }
}
