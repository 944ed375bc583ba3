/*
 * Converts file activity records between the contract type and the local-database DTO in both
 * directions, including array variants. Mapperly generates every partial method body at compile
 * time. The generated code uses the private methods to convert the nested scan result and scan
 * details members.
 */
namespace ThreatProtectionService.Infrastructure.Configuration
{
    using Riok.Mapperly.Abstractions;
    using ThreatProtection.Contracts.FileProtection;
    using ThreatProtectionService.Infrastructure.LocalDatabase.FileActivityStorage;

    /// <summary>
    /// Mapper for file activity details.
    /// There is no need for Mapperly to use <see cref="System.Text.Json"/> configuration as serializing
    /// of objects is not used.
    /// </summary>
    [Mapper(UseDeepCloning = true, EnabledConversions = MappingConversionType.Enumerable)]
    public static partial class FileActivityMapper
    {
        public static partial FileActivityDetailsDto Map(FileActivityDetails fileActivityDetails);
        public static partial FileActivityDetails Map(FileActivityDetailsDto fileActivityDetailsDto);
        public static partial FileActivityDetails[] MapArray(FileActivityDetailsDto[] fileActivityDetailsDtos);
        public static partial FileActivityDetailsDto[] MapArray(FileActivityDetails[] fileActivityDetailsDtos);

        private static partial ScanResultDto MapToScanResultDto(ScanResult source);
        private static partial ScanResultDto[] MapToScanResultDtoArray(ScanResult[] source);
        private static partial ScanResult MapToScanResult(ScanResultDto source);
        private static partial ScanResult[] MapToScanResultArray(ScanResultDto[] source);
        private static partial ScanDetailsDto MapToScanDetailsDto(ScanDetails source);
        private static partial ScanDetails MapToScanDetails(ScanDetailsDto source);
    }
}
