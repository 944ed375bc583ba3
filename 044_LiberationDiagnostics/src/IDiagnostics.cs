/*
 * Contract for a source of diagnostic text lines produced asynchronously.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Liberation.Diagnostics
{
    public interface IDiagnostics
    {
        Task<IEnumerable<string>> Output();
    }
}
