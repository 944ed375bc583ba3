/*
 * Cancels a token source without throwing if it has already been disposed, and reports whether the
 * cancel call went through.
 */
using System;
using System.Threading;

namespace LorbeRel.Infrastructure.Extensions;

public static class CancellationTokenSourceExtensions
{
    public static bool TryCancel(this CancellationTokenSource cts)
    {
        try
        {
            cts.Cancel();
            return true;
        }
        catch (ObjectDisposedException)
        {
            return false;
        }
    }
}
