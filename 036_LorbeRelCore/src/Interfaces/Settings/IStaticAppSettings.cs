/*
 * Declares parameterless methods returning the app version, OS, architecture and channel strings,
 * and the current running application.
 */
using LorbeRel.Core.Enums;
using System;

namespace LorbeRel.Core.Interfaces.Settings
{
    public interface IStaticAppSettings
    {
        Version AppVersion();

        string OS();

        string Architecture();

        string ChannelName();

        CurrentRunningApplication CurrentRunningApplication();
    }
}
