/*
 * Keeps two in-memory lists of exceptions that crash reporting should ignore. The lists are loaded
 * from error-handler settings before startup and can be reloaded later. IsIgnoredByMoose matches
 * an exception either by its mapped KnownExceptions value or by its runtime type's simple name.
 * Before the first load completes, both lists are empty, so nothing is ignored.
 */
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Settings;
using Microsoft.Extensions.Logging;

using LorbeRel.Infrastructure.Errors;
using KnownExceptionsMapper = LorbeRel.Infrastructure.Errors.KnownExceptionsMapper;
using System.Linq;

namespace LorbeRel.Infrastructure.CrashReporting.FendaToCrashReporting;

public interface IMooseIgnoredExceptionDetector
{
    bool IsIgnoredByMoose(Exception ex);
    Task UpdateMooseIgnoredExceptions();
}
public class MooseIgnoredExceptionDetector : IBeforeStartup, IMooseIgnoredExceptionDetector
{
    private readonly ILogger _log;
    private readonly IErrorHandlerSettings _errorHandlerSettings;
    private KnownExceptions[] _mooseIgnoredKnownExceptions;
    private string[] _mooseIgnoredExceptionTypes;

    public MooseIgnoredExceptionDetector(IErrorHandlerSettings errorHandlerSettings,
        ILogger<MooseIgnoredExceptionDetector> log)
    {
        _log = log;
        _errorHandlerSettings = errorHandlerSettings;

        // Empty arrays let IsIgnoredByMoose run before the first load without a null check, and in
        // that case it matches nothing.
        _mooseIgnoredKnownExceptions = [];
        _mooseIgnoredExceptionTypes = [];
    }
    
    public Task OnBeforeStartup() => UpdateMooseIgnoredExceptions();

    public bool IsIgnoredByMoose(Exception ex) =>
        _mooseIgnoredKnownExceptions.Contains(KnownExceptionsMapper.DetermineExceptionType(ex)) 
        || IsIgnoredExceptionType(ex);

    public async Task UpdateMooseIgnoredExceptions()
    {
        try
        {
            _log.LogInformation("Updating fendato reporting ignored exceptions in memory.");

            // The fields are replaced one after the other, so if the second call throws, the
            // known-exception list is already new while the type list keeps its old value.
            _mooseIgnoredKnownExceptions = await _errorHandlerSettings.GetFendaToIgnoredExceptions().ConfigureAwait(false);
            _mooseIgnoredExceptionTypes = await _errorHandlerSettings.GetFendaToIgnoredExceptionTypes().ConfigureAwait(false);

            _log.LogInformation("fendato ignored known exceptions: {mooseIgnoredKnownExceptions}", string.Join(", ", _mooseIgnoredKnownExceptions));
            _log.LogInformation("fendato ignored exception types: {mooseIgnoredExceptionTypes}", string.Join(", ", _mooseIgnoredExceptionTypes));
        }
        catch (Exception ex)
        {
            // Errors are logged and swallowed, so a settings failure neither throws out of
            // OnBeforeStartup nor clears lists that were loaded earlier.
            _log.LogError(ex, "Failed to update fendato ignored exceptions list. ");
        }
    }

    /// <summary>
    /// Compares only the exact simple type name, without namespace; a subclass of a listed type
    /// matches only if its own name is listed too.
    /// </summary>
    private bool IsIgnoredExceptionType(Exception ex) => _mooseIgnoredExceptionTypes.Contains(ex.GetType().Name);
}
