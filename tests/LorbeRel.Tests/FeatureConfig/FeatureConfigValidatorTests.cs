/*
 * Runs the validator's main-part checks directly on JSON strings. The well-formed config must pass
 * without throwing. Each broken config must throw FeatureConfigException with a message that
 * contains the given reason.
 */
using FeatureConfig.Core;
using FeatureConfig.Core.Exceptions;

namespace LorbeRel.Tests.FeatureConfig;

public class FeatureConfigValidatorTests
{
    private const string GoodConfig = """
        {"Version":1,"Configs":[{"Feature":"meshnet","Type":"bool","Settings":[{"Value":true,"Weight":1}]}]}
        """;

    [Fact]
    public void AcceptsAWellFormedConfig()
    {
        // Passing here means returning without an exception; there is nothing else to assert.
        FeatureConfigValidator.ValidateJsonMainParts(GoodConfig);
    }

    /// <summary>
    /// The cases in order are: no Type, no Value in a setting, Version 2, and a float type. The
    /// last case carries no reason text, so for it only the exception type is checked.
    /// </summary>
    [Theory]
    [InlineData("""{"Version":1,"Configs":[{"Feature":"meshnet","Settings":[{"Value":true,"Weight":1}]}]}""", "mandatory")]
    [InlineData("""{"Version":1,"Configs":[{"Feature":"meshnet","Type":"bool","Settings":[{"Weight":1}]}]}""", "mandatory")]
    [InlineData("""{"Version":2,"Configs":[{"Feature":"meshnet","Type":"bool","Settings":[{"Value":true,"Weight":1}]}]}""", "not supported")]
    [InlineData("""{"Version":1,"Configs":[{"Feature":"meshnet","Type":"float","Settings":[{"Value":1.5,"Weight":1}]}]}""", "")]
    public void RejectsAConfigThatBreaksARule(string json, string reason)
    {
        var error = Assert.Throws<FeatureConfigException>(() => FeatureConfigValidator.ValidateJsonMainParts(json));
        Assert.Contains(reason, error.Message);
    }
}
