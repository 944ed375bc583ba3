/*
 * Holds an exception feature's name, fixed at construction, with a constant for an unknown one.
 */
namespace BrareVan.ErrorDrain.Types
{
    public class ExceptionFeature
    {
        public const string UnknownName = "unknown";

        public string Name { get; }

        public ExceptionFeature(string name)
        {
            Name = name;
        }
    }
}
