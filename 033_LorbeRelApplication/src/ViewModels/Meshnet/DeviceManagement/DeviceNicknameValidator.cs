/*
 * Checks a proposed device nickname against an ordered list of rules and returns the first rule it
 * breaks, or None when it passes all of them. The format checks come first and need no I/O:
 * hyphens at the ends, double hyphens, allowed characters, then length. After those, the nickname
 * is compared against the current user and the peer devices from the repository, and last the
 * hosts-file helper checks for an existing domain mapping. Only one error is reported, so the
 * order of the checks decides which message the user sees.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BrareVan.LibTelio;
using BrareVan.LibTelio.Common;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Application.ViewModels.Meshnet.DeviceManagement;

public class DeviceNicknameValidator : IDeviceNicknameValidator
{
    private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
    private readonly IMeshnetHostsFileUtils _hostsUtil;
    private const string DoubleHyphensRegexExpression = @"^(?!.*--).*$";
    private const string GlobalNicknameRegexExpression = @"^[a-zA-Z0-9]+(?:-[a-zA-Z0-9]+)*$";
    private const int MeshnetPeerDeviceNicknameLength = 25;

    public DeviceNicknameValidator(IMeshnetDeviceRepository meshnetDeviceRepository)
    {
        _hostsUtil = new MeshnetHostsFileUtils();
        _meshnetDeviceRepository = meshnetDeviceRepository;
    }

    public async Task<NicknameValidationError> GetError(string nickname)
    {
        // This runs before the regex checks, so "-abc" reports the hyphen error even though the
        // global pattern would also reject it.
        if (nickname.EndsWith("-") || nickname.StartsWith("-"))
            return NicknameValidationError.StartsOrEndsWithHyphen;

        // For example, "a--b" stops here with DoubleHyphens rather than falling through to
        // ContainsIllegalCharacters.
        if (!Regex.IsMatch(nickname, DoubleHyphensRegexExpression))
            return NicknameValidationError.DoubleHyphens;

        // The pattern needs at least one letter or digit. An empty string passes both checks above
        // and stops here with ContainsIllegalCharacters.
        if (!Regex.IsMatch(nickname, GlobalNicknameRegexExpression))
            return NicknameValidationError.ContainsIllegalCharacters;

        // Length is checked only after the characters are known to be valid. A 26-character
        // nickname of letters and digits returns TooLong.
        if (nickname.Length > MeshnetPeerDeviceNicknameLength)
            return NicknameValidationError.TooLong;

        if (await NicknameAlreadyExists(nickname))
            return NicknameValidationError.AlreadyExists;

        if (NicknameCollidesWithDnsRecords(nickname))
            return NicknameValidationError.CollidesWithDnsRecord;

        return NicknameValidationError.None;
    }

    private async Task<bool> NicknameAlreadyExists(string nickname)
    {
        var peerNicknames = (await _meshnetDeviceRepository.GetDevices(false)).Select(x => x.Nickname).ToArray();
        var currentUser = _meshnetDeviceRepository.CurrentMeshnetUser;
        // The current user's nickname is compared with case-sensitive Equals, but peer nicknames
        // ignore case. So "laptop" clashes with a peer named "Laptop", but not with a current user
        // named "Laptop".
        return currentUser.Nickname.Equals(nickname) || peerNicknames.Contains(nickname, StringComparer.OrdinalIgnoreCase);
    }

    private bool NicknameCollidesWithDnsRecords(string nickname)
    {
        Result<bool> result = _hostsUtil.IsDomainMapped(nickname);
        // A failed hosts-file lookup counts as no collision, so the nickname is accepted.
        return result.IsSuccess && result.Value;
    }
}
