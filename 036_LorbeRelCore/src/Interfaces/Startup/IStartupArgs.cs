/*
 * Launch argument values: a connect or disconnect request, a server, group or recent target,
 * update and jumplist origin, a deep link, and a restart flag. Connect and WasRestarted are
 * read-only while the other properties are settable. ServerId is nullable, alongside the string
 * ServerIdArg.
 */
namespace LorbeRel.Core.Interfaces.Startup
{
    public interface IStartupArgs
    {
        bool Connect { get; }

        bool Disconnect { get; set; }
        string ServerIdArg { get; set; }
        string ServerName { get; set; }
        string GroupName { get; set; }
        string RecentName { get; set; }
        bool StartedFromUpdate { get; set; }
        string UpdateUrl { get; set; }
        bool AttemptFromJumplist { get; set; }
        string DeepLink { get; set; }

        int? ServerId { get; set; }

        bool IsDefaultArgs();
        bool IsArgumentsInvalid();
        bool WasRestarted { get; }
    }
}
