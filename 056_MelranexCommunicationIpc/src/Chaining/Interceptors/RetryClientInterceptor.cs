/*
 * Retries the next link's call until one attempt succeeds or the attempt count is used up,
 * doubling the wait after each failure and keeping every exception. When attempts run out, or
 * Dispose has cancelled the token, all collected failures are thrown together as one
 * AggregateException.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations.Logging;
using Melranex.Communication.Ipc.Chaining.Abstract;
using Melranex.Communication.Ipc.Core.Data;

namespace Melranex.Communication.Ipc.Chaining.Interceptors
{
  public class RetryClientInterceptor : ClientInterceptorBase, IDisposable
  {
    /// <summary>
    /// Initial wait in milliseconds. With 3 retries and this default, waits of 250 and 500 ms
    /// follow the first two failures and a 1000 ms wait follows the third, before the throw.
    /// </summary>
    public const int DELAY_DEFAULT_MS = 250;
    /// <summary>
    /// Counts total attempts, not extra ones: the do-while makes one attempt even when this is zero
    /// or negative.
    /// </summary>
    private readonly int _retries;
    private readonly int _delay;
    private readonly CancellationTokenSource _cts;
    private readonly CancellationToken _token;

    public RetryClientInterceptor(int retries) : this(retries, DELAY_DEFAULT_MS)
    {
    }

    public RetryClientInterceptor(int retries, int delay)
    {
      _retries = retries;
      _delay = delay;
      _cts = new();
      _token = _cts.Token;
    }

    public override IpcResponse ExecuteRequest(IpcRequest request)
    {
      var tryNum = 0;
      var nextDelay = _delay;

      var exceptions = new List<Exception>();

      do
      {
        tryNum += 1;
        try
        {
          return DoExecuteRequest(request);
        }
        catch (Exception e)
        {
          this.GetLogger().Warning($"IPC Request failed: {tryNum}, retry in {nextDelay} ms.", e,
                                   nameof(ExecuteRequest));
          exceptions.Add(e);

          if (!_token.IsCancellationRequested)
          {
            // Thread.Sleep ignores the token, so a Dispose during the wait is only noticed once
            // the wait ends.
            Thread.Sleep(nextDelay);
          }

          nextDelay *= 2;
        }

        if (_token.IsCancellationRequested)
        {
          exceptions.Add(new OperationCanceledException(_token));
          this.GetLogger().Warning("All retries have been cancelled.",
                                   function: nameof(ExecuteRequest));

          break;
        }
      } while (tryNum < _retries);

      // Yeet always throws; its IpcResponse return type only lets it stand in a return statement.
      return Yeet(exceptions);
    }

    public override async Task<IpcResponse> ExecuteRequestAsync(IpcRequest request)
    {
      var tryNum = 0;
      var nextDelay = _delay;

      var exceptions = new List<Exception>();

      do
      {
        tryNum += 1;
        try
        {
          return await DoExecuteRequestAsync(request);
        }
        catch (Exception e)
        {
          this.GetLogger().Warning($"IPC Request failed: {tryNum}, retry in {nextDelay} ms.", e,
                                   nameof(ExecuteRequestAsync));
          exceptions.Add(e);

          if (!_token.IsCancellationRequested)
          {
            // If Dispose cancels the token during this wait, Task.Delay throws
            // TaskCanceledException out of the catch block, and the method exits without the
            // AggregateException.
            await Task.Delay(nextDelay, _token);
          }

          nextDelay *= 2;
        }

        if (_token.IsCancellationRequested)
        {
          exceptions.Add(new OperationCanceledException(_token));
          this.GetLogger().Warning("All retries have been cancelled.",
                                   function: nameof(ExecuteRequestAsync));

          break;
        }
      } while (tryNum < _retries);

      return Yeet(exceptions);
    }

    public void Dispose()
    {
      if (!_cts.IsCancellationRequested)
      {
        _cts.Cancel();
      }

      _cts.Dispose();
    }

    private static IpcResponse Yeet(List<Exception> exceptions)
    {
      throw new AggregateException(exceptions);
    }
  }
}
