/*
 * Provides the current URL and the rotated URL list asynchronously. The rotator adds HasNext,
 * MoveToNext and ResetAvailableUrl for stepping through the alternatives.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Resiliency
{
    public interface IResiliencyUrlGeneric
    {
        Task<string> Url { get; }
        Task<string[]> RotatedUrls();
    }
    
    public interface IResiliencyUrlRotator : IResiliencyUrlGeneric
    {
        bool HasNext { get; }
        
        void MoveToNext();
        void ResetAvailableUrl();
    }
}
