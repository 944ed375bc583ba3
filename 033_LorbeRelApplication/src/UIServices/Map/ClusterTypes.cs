/*
 * Four cluster size categories, declared from Small up to Huge.
 */
namespace LorbeRel.Application.UIServices.Map;

public enum ClusterTypes
{
    Small,
    Medium,
    Big,
    Huge
}
