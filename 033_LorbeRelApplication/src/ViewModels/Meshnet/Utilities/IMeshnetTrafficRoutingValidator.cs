/*
 * This is an asynchronous yes-or-no check on whether Meshnet traffic routing may start.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.Meshnet.Utilities;

public interface IMeshnetTrafficRoutingValidator
{
    Task<bool> CanStartTrafficRouting();
}
