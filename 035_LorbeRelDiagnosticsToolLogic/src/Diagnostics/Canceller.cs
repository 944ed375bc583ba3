/*
 * Hands out a cancellation token; Cancel cancels it and swaps in a fresh source, so later reads of
 * Token get an uncancelled token.
 */
using System.Threading;

namespace LorbeRel.DiagnosticsTool.Logic.Diagnostics;

public sealed class Canceller
{
    private CancellationTokenSource _tokenSource = new();

    public CancellationToken Token => _tokenSource.Token;

    public void Cancel()
    {
        _tokenSource.Cancel();
        _tokenSource.Dispose();
        _tokenSource = new CancellationTokenSource();
    }
}
