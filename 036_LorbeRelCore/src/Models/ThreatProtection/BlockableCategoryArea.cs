/*
 * Lists the areas a blockable category can fall under; Other is zero.
 */
namespace LorbeRel.Core.Models.ThreatProtection
{
    public enum BlockableCategoryArea
    {
        Other,
        Web,
        Files,
        Category,
        Malware,
        Antivirus,
        Mtd
    }
}
