namespace MeshnetInSharp.Network;

/// <summary>
/// Error codes the mesh network API answers an invitation with, as carried in
/// MeshnetReturnStatusWithError.ErrorCode. INVALID_INPUT is the API's "wrong form data" code
/// (as the dedicated server client's consts hold it). No part holds the numbers of the other four:
/// the values here are placeholders outside the API's known 1011xx codes, so until they are set to
/// the API's numbers those answers fall to the generic message rather than to a wrong one.
/// </summary>
public enum Errors
{
    INVALID_INPUT = 100101,
    NAME_CONTAINS_OBSCENITIES = -101001,
    ALLOW_INCOMING_FILE_TRANSFER_ENABLED_ERROR = -101002,
    ALREADY_INVITED = -101003,
    SELF_INVITATION = -101004
}
