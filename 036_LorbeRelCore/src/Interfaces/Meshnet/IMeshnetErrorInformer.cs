/*
 * Checks a meshnet return status for an error type; showMessageBox defaults to true.
 */
using LorbeRel.Core.Meshnet;

namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IMeshnetErrorInformer
{
    bool ValidateIfSuccess(MeshnetReturnStatus returnStatus, MeshnetErrorType errorType, bool showMessageBox = true);
}
