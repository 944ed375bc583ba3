// Stand-in for the Melranex.LibNudler library's generator service: the same fallback-domain source as
// NudlerUrlGenerator, behind the interface the app registers it under.
namespace Melranex.LibNudler
{
    public interface INudlerGenerator
    {
        string GenerateNewDomain();
    }

    public class NudlerGenerator : INudlerGenerator
    {
        private readonly NudlerUrlGenerator _generator = new NudlerUrlGenerator();

        public string GenerateNewDomain()
        {
            return _generator.GenerateNewDomain();
        }
    }
}
