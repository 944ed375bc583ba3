/*
 * Checks three readers under the Telio layer: a failed call's result thrown as a ResultException
 * whose JSON gives back the call's name, arguments and code; a node event read from JSON and
 * written back the same; and a tunnel config whose comment line doesn't stop the parse.
 */
using DraviRel.Telio;
using DraviRel.Telio.Entities;
using DraviRel.Telio.Entities.Errors;
using DraviRel.Telio.Results;
using DraviRel.Telio.TelioResults;
using global::Liberation.OS.IniConfig;

namespace LorbeRel.Tests.Liberation;

public class TelioJsonTests
{
    [Fact]
    public void FailedTelioCallResultIsReadBackFromItsJson()
    {
        // FailTelioCall must report the failure here and give out a result holding the call name
        // "Start" and its argument.
        Assert.True(TelioResult.ResBadConfig.FailTelioCall("Start", out var result, "adapter"));

        var exception = Assert.Throws<ResultException>(() => result.ValidateResultOrThrow());
        var error = exception.ToObject<FailTelioCallError>();

        Assert.Equal(ErrorCode.TelioMethodError, exception.ErrorCode);
        Assert.Equal("Start", error.Name);
        Assert.Equal(new[] { "adapter" }, error.Args);
        Assert.Equal(TelioResult.ResBadConfig, error.GetTelioCode());
    }

    [Fact]
    public void TelioEventIsReadFromJson()
    {
        const string json = """
            {"type":"node","body":{"is_exit":true,"is_vpn":false,"public_key":"pk1","state":"connected",
             "allowed_ips":["127.0.0.2/32"],"endpoints":[{"primary":true,"address":"127.0.0.1:51820"}],"hostname":"peer.local"}}
            """;

        var telioEvent = json.JsonToObject<TelioEvent>();

        Assert.Equal("node", telioEvent.Type);
        Assert.True(telioEvent.Body.IsExit);
        Assert.Equal("pk1", telioEvent.Body.PublicKey);
        Assert.Equal("connected", telioEvent.Body.State);
        Assert.Equal("127.0.0.1:51820", Assert.Single(telioEvent.Body.Endpoints).Address);
        // ToString must return the input with its line breaks and spaces removed, so every field
        // and its order survive the round trip.
        Assert.Equal(json.Replace("\n", "").Replace(" ", "").Replace("\r", ""), telioEvent.ToString());
    }

    [Fact]
    public void TunnelConfigWithACommentLineIsParsed()
    {
        // The "# this device" line sits between the section header and the keys, and Address must
        // still be found under Interface.
        var config = IniConfigParser.Parse("[Interface]\n# this device\nPrivateKey = k\nAddress = 10.5.0.2/32\n");

        Assert.Equal("10.5.0.2/32", config["Interface", "Address"]);
    }
}
