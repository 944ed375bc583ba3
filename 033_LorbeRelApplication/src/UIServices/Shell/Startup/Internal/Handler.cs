/*
 * A Handler is one node in a tree of startup steps: it names an IStartupViewHandler type, a
 * condition on the execution source, and optional success and error successors, all set through
 * fluent calls that return the node itself. SetInstance and SetLogger must run before Execute, and
 * HandlerProvider does both for every node. Execute runs the node's instance, follows
 * SuccessHandler on true and ErrorHandler on false or an exception, and stops when the instance
 * returns null, the condition does not match or the chosen successor is absent.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace LorbeRel.Application.UIServices.Shell.Startup.Internal;

internal class Handler : IHandler
{
    private IStartupViewHandler _instance;
    private ILogger _logger = NullLogger.Instance;

    public ExecutionType ExecutionType { get; private set; } = ExecutionType.Always;
    public Handler SuccessHandler { get; private set; }
    public Handler ErrorHandler { get; private set; }
    public Type HandlerType { get; }

    private Handler(Type handlerType) => HandlerType = handlerType;

    public static Handler Of<T>() => new(typeof(T));

    public Handler OnSuccess<T>() => OnSuccess(Of<T>());

    public Handler OnSuccess(Handler handler)
    {
        SuccessHandler = handler;
        return this;
    }

    public Handler OnError<T>() => OnError(Of<T>());

    /// <summary>
    /// Same as OnError&lt;T&gt;: the error branch is also the one taken when the instance returns
    /// false.
    /// </summary>
    public Handler WhenFalse<T>() => OnError(Of<T>());

    public Handler OnError(Handler handler)
    {
        ErrorHandler = handler;
        return this;
    }

    public Handler OnStartupOnly() => OnlyWhen(ExecutionType.Startup);

    public Handler OnlyWhen(ExecutionType executionType)
    {
        ExecutionType = executionType;
        return this;
    }

    public void SetInstance(IStartupViewHandler instance) =>
        _instance = instance ?? throw new ArgumentNullException(nameof(instance));

    // Feels a bit off putting this here, but seems like more of a hassle to create yet another
    // type to house just this
    public async Task Execute(ExecutionSource executionSource, CancellationToken token)
    {
        await ExecuteHandlerRecursively(this, executionSource, token);
    }

    /// <summary>
    /// A skipped node ends the whole chain, so none of its successors run, even those marked
    /// Always.
    /// </summary>
    private async Task ExecuteHandlerRecursively(Handler handler, ExecutionSource executionSource, CancellationToken token)
    {
        // Checked before every node, so when an instance catches an OperationCanceledException and
        // so reports failure, the run still stops here before its error successor runs if the
        // token was cancelled.
        token.ThrowIfCancellationRequested();
        var executedSuccessfully = await ExecuteHandlerInstance(handler, executionSource, token);
        if (!executedSuccessfully.HasValue)
        {
            return;
        }

        var resultHandler = executedSuccessfully.Value ? handler.SuccessHandler : handler.ErrorHandler;
        await ExecuteHandlerRecursively(resultHandler, executionSource, token);
    }

    private async Task<bool?> ExecuteHandlerInstance(Handler handler, ExecutionSource executionSource, CancellationToken ct)
    {
        if (!ShouldExecute(handler, executionSource))
        {
            return null;
        }

        bool? executedSuccessfully;
        try
        {
            executedSuccessfully = await handler._instance.Execute(ct);
        }
        catch (Exception e)
        {
            executedSuccessfully = false;
            // _logger belongs to the node Execute was called on, so a failure anywhere in the
            // chain is logged through the root node's logger.
            _logger.LogError(e, "Error in handler");
        }

        return executedSuccessfully;
    }

    private static bool ShouldExecute(Handler handler, ExecutionSource executionSource)
    {
        if (handler == null)
        {
            return false;
        }

        if (handler._instance == null)
        {
            // Thrown outside the try in ExecuteHandlerInstance, so a node whose instance was never
            // set aborts the run instead of taking the error branch.
            throw new ArgumentNullException(paramName: $"{nameof(_instance)}", message: $"Handler {handler.HandlerType.Name} not initialized");
        }

        // Example: an AfterLogout node runs when the source is Logout and is skipped on Startup;
        // an unlisted ExecutionType throws.
        return handler.ExecutionType switch
        {
            ExecutionType.Always => true,
            ExecutionType.Startup => executionSource == ExecutionSource.Startup,
            ExecutionType.AfterLogout => executionSource == ExecutionSource.Logout,
            _ => throw new ArgumentOutOfRangeException(nameof(ExecutionType), handler.ExecutionType.ToString())
        };
    }

    public void SetLogger(ILogger<Handler> logger) => _logger = logger;
}
