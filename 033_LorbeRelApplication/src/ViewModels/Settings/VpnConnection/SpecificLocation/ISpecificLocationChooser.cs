/*
 * Asynchronously chooses a specific location and returns a SpecificLocationChoice.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.Settings.VpnConnection.SpecificLocation;
public interface ISpecificLocationChooser
{
    Task<SpecificLocationChoice> Choose();
}
