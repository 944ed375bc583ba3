/*
 * Contract that asynchronously supplies a sequence of strings through Files.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Liberation.Diagnostics
{
    public interface IDiagnosticsFiles
    {
        Task<IEnumerable<string>> Files();
    }
}
