/*
 * Fills EncryptedDnsConfig from the feature config whenever the options system builds it, copying
 * the enabled flag and the ECH flag.
 */
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.MelranexTls.Configuration;
using LorbeRel.Core.Models.Settings;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Infrastructure.EncryptedDns;

public sealed class EncryptedDnsFeatureSwitch : IConfigureOptions<EncryptedDnsConfig>
{
    private readonly IOptionsFactory<LorbeRelFeatureConfig> _featureConfigFactory;

    public EncryptedDnsFeatureSwitch(IOptionsFactory<LorbeRelFeatureConfig> featureConfigFactory)
    {
        _featureConfigFactory = featureConfigFactory;
    }

    public void Configure(EncryptedDnsConfig options)
    {
        // Each Configure call creates a fresh feature config for the default name through the
        // factory, instead of reading a cached options value.
        LorbeRelFeatureConfig config = _featureConfigFactory.Create(Options.DefaultName);

        options.Enabled = config.EncryptedDnsEnabled;
        options.UseEch = config.EncryptedDnsUseEch;
    }
}
