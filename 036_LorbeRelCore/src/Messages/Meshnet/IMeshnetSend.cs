/*
 * Contract exposing a read-only FullPath string for meshnet sending.
 */
namespace LorbeRel.Core.Messages.Meshnet;

public interface IMeshnetSend
{
    string FullPath { get; }
}
