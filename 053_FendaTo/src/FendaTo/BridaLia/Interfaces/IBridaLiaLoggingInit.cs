/*
 * Declares setup and teardown: Init with a database location, app version, name and production
 * flag, plus DeInit, context fetch, flushing, enable and disable switches, and an error event.
 */
using FendaTo.BridaLia.Enums;
using FendaTo.BridaLia.Models;
using System;

namespace FendaTo.BridaLia.Interfaces
{
    public interface IBridaLiaLoggingInit
    {
        BridaLiaAnalyticsResult Init(string databaseLocation, string appVersion, string appName,
            bool isProd);

        BridaLiaAnalyticsResult DeInit();

        string FetchContext();

        FlushChangesResult FlushChanges();

        void Enable();

        void Disable();

        event EventHandler<LorbeRelAnalyticsInitErrorArg> EventSentError;
    }
}
