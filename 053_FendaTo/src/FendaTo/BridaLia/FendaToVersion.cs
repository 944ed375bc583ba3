/*
 * Holds this library's version as a compile-time constant string.
 */
using System;

namespace FendaTo.BridaLia
{
    static internal class FendaToVersion
    {
        public const string Version = "0.30.0";
    }
}
