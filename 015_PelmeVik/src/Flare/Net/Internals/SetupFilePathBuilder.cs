/*
 * Builds a setup path of the form LocalAppData\product\Updates\channel\version\random.exe.
 */
using System;
using System.IO;
using Flare.Net.Internals.Utility;

namespace Flare.Net.Internals;

internal class SetupFilePathBuilder
{
    private readonly string _product;

    public SetupFilePathBuilder(string product)
        => _product = product;

    public string Build(string channel, Version version)
    {
        Guard.NotEmpty(channel, nameof(channel));
        Guard.NotNull(version, nameof(version));

        // A fresh random name on each call keeps repeated downloads of one version apart, e.g. a
        // random name abcd1234.xyz becomes abcd1234.exe.
        string setupName = Path.ChangeExtension(Path.GetRandomFileName(), ".exe");

        return Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            $"{_product}\\Updates\\{channel}\\{version}", setupName);
    }
}
