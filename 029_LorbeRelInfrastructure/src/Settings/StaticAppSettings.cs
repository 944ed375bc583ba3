/*
 * Supplies fixed facts about the running process: application version, OS description, process
 * bitness, a channel name and the current application. The channel and application come from the
 * constructor and are returned unchanged, while version, OS and bitness are computed on first
 * request and cached by the Lazy fields for the instance's lifetime.
 */
using System;
using System.Diagnostics;
using Liberation.Configuration;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.Settings
{
    public class StaticAppSettings : IStaticAppSettings
    {
        private readonly string _channelInfo;
        private readonly CurrentRunningApplication _currentRunningApplication;
        private readonly Lazy<Version> _appVersion = new Lazy<Version>(GetAppVersion);
        private readonly Lazy<string> _os = new Lazy<string>(() =>
        {
           return Environment.OSVersion.ToString();
        });

        private readonly Lazy<string> _architecture = new Lazy<string>(() =>
        {
            // Reflects the process, not the OS: a 32-bit process on 64-bit Windows reports "x86".
            return Environment.Is64BitProcess ? "x64" : "x86";
        });

        public StaticAppSettings(
            string channelInfo, 
            CurrentRunningApplication currentRunningApplication)
        {
            _channelInfo = channelInfo;
            _currentRunningApplication = currentRunningApplication;
        }          

        public Version AppVersion()
        {
            return _appVersion.Value;
        }

        public string OS()
        {
            return _os.Value;
        }

        public string Architecture()
        {
            return _architecture.Value;
        }

        public string ChannelName()
        {
            return _channelInfo;
        }

        public CurrentRunningApplication CurrentRunningApplication()
        {
            return _currentRunningApplication;
        }

        private static Version GetAppVersion()
        {
            try
            {
                var fileVersion = FileVersionInfo.GetVersionInfo(SandboxAssembliesCache.EntryAssemblyLocation());
                // FileVersion is used only when ProductVersion is null; an empty ProductVersion is
                // kept and leads to null below.
                string targetVersion = fileVersion.ProductVersion ?? fileVersion.FileVersion;

                if (string.IsNullOrEmpty(targetVersion))
                {
                    return null;
                }

                // A string such as "1.0.0-beta" fails to parse and throws, which the catch turns
                // into the fixed fallback.
                return new Version(targetVersion);
            }
            catch
            {
                return new Version(1, 2, 3, 4);
            }
        }
    }
}
