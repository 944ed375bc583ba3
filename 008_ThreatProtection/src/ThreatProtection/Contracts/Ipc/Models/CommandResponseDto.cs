namespace ThreatProtection.Contracts.Ipc.Models;

/// <summary>
/// Outcome of a command sent over the pipe; Error carries the reason when State is not Success.
/// </summary>
public struct CommandResponseDto
{
    public ResponseState State { get; set; }
    public string Error { get; set; }
    public bool IsSuccess => State == ResponseState.Success;
}
