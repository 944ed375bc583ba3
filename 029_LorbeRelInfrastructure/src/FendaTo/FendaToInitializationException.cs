/*
 * Exception for a failed initialization that stores the attempt count, the result and the last
 * reported init error as readable text in its Data dictionary.
 */
using System;

namespace LorbeRel.Infrastructure.FendaTo;

public class FendaToInitializationException : Exception
{
    public FendaToInitializationException(
        string message,
        int attempts,
        global::FendaTo.Core.Enums.BridaLiaAnalyticsResult result,
        FendaToTrackerErrorRecord? lastInitError = null)
        : base(message)
    {
        Data.Add("Attempts", $"Fendato initialization attempts: {attempts}");
        Data.Add("Result", $"Fendato initialization result: {result}");
        // A missing error record still gets a fixed text, so the LastInitError key is present on
        // every instance.
        Data.Add(
            "LastInitError",
            lastInitError == null
                ? "Fendato reported no init error"
                : $"Fendato init error {lastInitError.Code}: {lastInitError.Message}");
    }
}
