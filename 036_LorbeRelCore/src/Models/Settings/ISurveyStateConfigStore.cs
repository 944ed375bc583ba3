/*
 * A single state string with async accessors and a Cached config.
 */
namespace LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
public interface ISurveyStateConfigStore
{
    SurveyStateConfig Cached { get; }
    Task<string> GetState();
    Task SetState(string value);
}
