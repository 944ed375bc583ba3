/*
 * Reads a whole template file from a path supplied by an IScalar. I/O and access-denied failures
 * are turned into LorbeRelCoreException, so callers need to catch only one error type.
 */
using System.IO;
using System.Threading.Tasks;
using LorbeRel.Core.Common;
using LorbeRel.Core.Errors;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Service.OpenVpn.ConfigTemplate;

public sealed class DefaultOpenVpnConfigTemplate : IOpenVpnConfigTemplate
{
    private readonly IScalar<string> _templatePath;

    public DefaultOpenVpnConfigTemplate(IScalar<string> templatePath)
    {
        _templatePath = templatePath;
    }

    public async Task<string> Read()
    {
        try
        {
            // The path is resolved on every call, not at construction. The reader is disposed when
            // the method leaves. A missing file or directory raises an IOException subtype and is
            // caught below.
            using var reader = File.OpenText(_templatePath.Value());
            return await reader.ReadToEndAsync();
        }
        catch (IOException e)
        {
            // Value() is called again to put the path in the message, and the original exception
            // is kept as the inner exception.
            throw new LorbeRelCoreException(string.Format(LorbeRel.Resources.Properties.Exceptions.FailedToReadFile, _templatePath.Value()), e);
        }
        catch (System.UnauthorizedAccessException e)
        {
            throw new LorbeRelCoreException(string.Format(LorbeRel.Resources.Properties.Exceptions.FailedToReadFile, _templatePath.Value()), e);
        }
    }
}
