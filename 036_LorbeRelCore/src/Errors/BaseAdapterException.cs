/*
 * Exception that stores formatted text for all, filtered and selected network adapters in its Data
 * dictionary, for diagnostics.
 */
using System;
using System.Net.NetworkInformation;
using LorbeRel.Core.Extensions;

namespace LorbeRel.Core.Errors;

public class BaseAdapterException : Exception
{
    private readonly NetworkInterface[] _selectedInterface;

    public BaseAdapterException(
        string message,
        NetworkInterface[] filteredNetworkInterfaces,
        NetworkInterface[] allNetworkInterfaces,
        NetworkInterface selectedInterface)
        : base(message)
    {
        // A null selection becomes an empty array, so its Data entry is an empty string.
        _selectedInterface = selectedInterface != null ? new[] { selectedInterface } : [];

        // Null arrays format to empty strings instead of throwing.
        Data.Add("All adapters information", allNetworkInterfaces.FormatAdaptersList());
        Data.Add("Filtered adapters information", filteredNetworkInterfaces.FormatAdaptersList());
        Data.Add("Selected adapter", _selectedInterface.FormatAdaptersList());
    }
}
