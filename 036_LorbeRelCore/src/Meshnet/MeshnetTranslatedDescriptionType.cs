/*
 * Names the four text parts of a translated meshnet message.
 */
namespace LorbeRel.Core.Meshnet;

public enum MeshnetTranslatedDescriptionType
{
    Header,
    Description,
    ButtonText,
    CancelButton
}
