/*
 * Chooses which translated part of a Meshnet error is wanted.
 */
namespace LorbeRel.Core.Meshnet
{
    public enum MeshnetErrorTranslatedDescriptionType
    {
        Header,
        Description,
        ButtonText
    }
}
