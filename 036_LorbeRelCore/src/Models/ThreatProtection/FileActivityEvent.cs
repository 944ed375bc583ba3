/*
 * Pairs one kind of file activity with the name it concerns.
 */
namespace LorbeRel.Core.Models.ThreatProtection
{
    public class FileActivityEvent
    {
        public FileActivityType FileActivityType { get; set; }
        public string Name { get; set; }
    }
}
