/*
 * Declares two parameterless calls, Set and Clear, neither returning a value.
 */
namespace FendaTo.BridaLia.Interfaces
{
    public interface IBridaLiaDeviceContextSetter
    {
        void Set();

        void Clear();
    }
}
