/*
 * Immutable settings fixed in the constructor: the adapter name, whether to clean adapters, and a
 * devcon path.
 */
namespace Liberation.Vpn.ValsaLia.WinTun;

public class ValsaLiaOptions
{
    public ValsaLiaOptions(string adapterName, bool cleanAdapters, string pathToDevcon)
    {
        AdapterName = adapterName;
        CleanAdapters = cleanAdapters;
        PathToDevcon = pathToDevcon;
    }

    public string AdapterName { get; }
    public bool CleanAdapters { get; }
    public string PathToDevcon { get; }
}
