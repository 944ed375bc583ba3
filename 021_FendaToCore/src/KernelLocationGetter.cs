/*
 * Wraps the kernel32 geo functions to report the current user's nation-level location. GetGeoInfo
 * looks up the user's geo id, then asks Windows for one property of it in the user's default
 * language. Iso2Location, Longitude and Latitude are shortcuts that pick the property, and the
 * coordinate ones parse the returned text as invariant-culture doubles.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace FendaTo.Core
{
    public static class KernelLocationGetter
    {
        /// <summary>
        /// These values are the numeric codes passed straight to GetGeoInfo. They are sequential
        /// rather than bit flags, so combining them does not make a set: Latitude (2) | Iso2 (4)
        /// gives 6, which is Rfc1766.
        /// </summary>
        [Flags]
        public enum GeoType
        {
            Nation = 0x0001,
            Latitude = 0x0002,
            Longitude = 0x0003,
            Iso2 = 0x0004,
            Iso3 = 0x0005,
            Rfc1766 = 0x0006,
            Lcid = 0x0007,
            FriendlyName = 0x0008,
            OfficialName = 0x0009,
            Timezones = 0x000A,
            OfficialLanguages = 0x000B
        }

        /// <summary>
        /// Geo classes for GetUserGeoID; only Nation is used here.
        /// </summary>
        private enum SysGeoClass
        {
            Nation = 16,
            Region = 14,
            All = 0
        }

        [DllImport("Kernel32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int GetUserGeoID(SysGeoClass geoClass);

        [DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int GetUserDefaultLCID();

        [DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int GetGeoInfo(int geoId, GeoType type, StringBuilder lpGeoData, int cchData, int langId);

        private const int GeoIdNotAvailable = -1;

        public static string Iso2Location() => GetGeoInfo(GeoType.Iso2);

        /// <summary>
        /// Parse throws FormatException if the returned text is not numeric, and InvariantCulture
        /// expects a dot as the decimal separator.
        /// </summary>
        public static double Longitude() => double.Parse(GetGeoInfo(GeoType.Longitude), NumberStyles.Any, CultureInfo.InvariantCulture);
        public static double Latitude() => double.Parse(GetGeoInfo(GeoType.Latitude), NumberStyles.Any, CultureInfo.InvariantCulture);

        /// <summary>
        /// Get Geo information by parameter, example : iso2, iso3....
        /// </summary>
        public static string GetGeoInfo(GeoType parameter)
        {
            // A result of -1 means no geo id is set for the user, and it is surfaced as
            // ArgumentOutOfRangeException.
            int geoIdByClass = GetUserGeoID(SysGeoClass.Nation);

            if (GeoIdNotAvailable == geoIdByClass)
            {
                throw new ArgumentOutOfRangeException();
            }

            int langId = GetUserDefaultLCID();

            // The capacity of 100 is the buffer size in characters handed to Windows. A value that
            // does not fit makes the call return 0, which is raised as a Win32Exception.
            StringBuilder result = new StringBuilder(100);
            int count = GetGeoInfo(geoIdByClass, parameter, result, result.Capacity, langId);

            if (count == 0)
            {
                throw new Win32Exception();
            }

            return result.ToString();
        }
    }
}
