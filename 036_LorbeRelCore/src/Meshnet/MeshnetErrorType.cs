/*
 * Meshnet error kinds. The first four members carry a TranslationKey attribute with three keys
 * from TranslationKeys. The remaining members have no attribute and take the implicit values 4
 * through 9, from ChangeIncomingConnectionSetting at 4 to Unknown at 9.
 */
using LorbeRel.Core.Attributes;
using LorbeRel.Resources;

namespace LorbeRel.Core.Meshnet;

public enum MeshnetErrorType
{
    /// <summary>
    /// For GenericError the keys are passed in this order: description, button label, title.
    /// </summary>
    [TranslationKey(
        TranslationKeys.MeshnetModalsErrorsMultipleReasonsDescription_v4,
        TranslationKeys.MeshnetModalsErrorsMultipleReasonsButtonLabel_v4,
        TranslationKeys.MeshnetModalsErrorsMultipleReasonsTitle_v4
    )]
    GenericError = 0,
    [TranslationKey(
        TranslationKeys.MeshnetModalsErrorsDataSavedServerMississingTitle_v4,
        TranslationKeys.MeshnetModalsErrorsDataSavedServerMississingButtonLabel_v4,
        TranslationKeys.MeshnetModalsErrorsMultipleReasonsTitle_v4
    )]
    FailedToCancelInvitation = 1,
    [TranslationKey(
        TranslationKeys.MeshnetModalsErrorsDataSavedCheckYourServerTitle_v4,
        TranslationKeys.MeshnetModalsErrorsDataSavedServerMississingButtonLabel_v4,
        TranslationKeys.MeshnetModalsErrorsMultipleReasonsTitle_v4
    )]
    FailedToUnlinkDevice = 2,

    /// <summary>
    /// MaxMachineCountReached is the only member whose keys use the v5 suffix.
    /// </summary>
    [TranslationKey(
        TranslationKeys.MeshnetErrorMaxMachineCountReachedDescription_v5,
        TranslationKeys.MeshnetErrorMaxMachineCountReachedButtonLabel_v5,
        TranslationKeys.MeshnetErrorMaxMachineCountReachedTitle_v5
    )]
    MaxMachineCountReached = 3,

    // Members the application's callers use
    ChangeIncomingConnectionSetting,
    Connection,
    DeleteDevice,
    MeshnetDevicesListItemActionPopupViewModel,
    MessagePopup,
    Unknown
}
