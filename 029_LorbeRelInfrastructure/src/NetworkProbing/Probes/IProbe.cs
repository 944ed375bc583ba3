/*
 * Declares a single async probe step that takes a ProbingResult and returns only a Task.
 */
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.NetworkProbing.Probes;

public interface IProbe
{
    Task Probe(ProbingResult input);
}
