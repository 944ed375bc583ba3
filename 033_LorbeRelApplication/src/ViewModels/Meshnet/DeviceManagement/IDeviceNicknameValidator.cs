/*
 * Declares an async nickname check that reports a single NicknameValidationError, covering hyphen,
 * character, length and collision cases.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.Meshnet.DeviceManagement;

public enum NicknameValidationError
{
    None,
    StartsOrEndsWithHyphen,
    DoubleHyphens,
    ContainsIllegalCharacters,
    TooLong,
    AlreadyExists,
    CollidesWithDnsRecord
}

public interface IDeviceNicknameValidator
{
    Task<NicknameValidationError> GetError(string nickname);
}
