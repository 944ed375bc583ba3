/*
 * Lists four cluster size categories with implicit values Small 0 through Huge 3.
 */
namespace LorbeRel.Core.Models.Map
{
    public enum ClusterTypes
    {
        Small,
        Medium,
        Big,
        Huge
    }
}
