/*
 * Declares a generic true/false validity check; the contravariant TModel lets a validator for a
 * base type stand in for derived models.
 */
namespace LorbeRel.Core.Validation
{
    public interface IValidator<in TModel>
    {
        bool IsValid(TModel model);
    }
}
