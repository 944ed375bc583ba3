/*
 * Two asynchronous update calls, one plain and one for Channel1.
 */
namespace LorbeRel.Core.Updates;
using System.Threading.Tasks;
public interface IAppUpdateChecker
{
    Task UpdateApplication();
    Task UpdateApplicationWithChannel1();
}
