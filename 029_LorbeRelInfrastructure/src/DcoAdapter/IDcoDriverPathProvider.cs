/*
 * Contract returning the Dco driver path as a string.
 */
namespace LorbeRel.Infrastructure.DcoAdapter;

public interface IDcoDriverPathProvider
{
    string GetDcoDriverPath();
}
