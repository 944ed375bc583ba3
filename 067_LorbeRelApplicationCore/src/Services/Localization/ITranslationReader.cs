/*
 * Returns the translation for a key as an untyped object.
 */
namespace LorbeRel.Application.Core.Services.Localization
{
    public interface ITranslationReader
    {
        object Translate(string key);
    }
}
