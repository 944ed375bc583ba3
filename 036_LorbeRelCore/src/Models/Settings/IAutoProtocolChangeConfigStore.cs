/*
 * One dialog-shown flag with async accessors, plus a Cached config.
 */
namespace LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
public interface IAutoProtocolChangeConfigStore
{
    AutoProtocolChangeConfig Cached { get; }
    Task<bool> GetDialogShown();
    Task SetDialogShown(bool value);
}
