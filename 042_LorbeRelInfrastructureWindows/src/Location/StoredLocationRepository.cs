/*
 * Supplies the user's location from the home nation set in Windows, keeping it in an in-memory
 * field that starts as a DefaultLocation placeholder. The constructor starts a background fill of
 * that field. Get returns the field once it holds something other than DefaultLocation; otherwise
 * it queries Windows and returns DefaultLocation if any step throws. Get never writes the field
 * itself, so only InitializeStoredLocation and Save change it.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Location;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Geo;

namespace LorbeRel.Infrastructure.Windows.Location
{
	using Location = LorbeRel.Core.Models.Authentication.Location;

	public class StoredLocationRepository : ILocationRepository
	{
		private const int GeoIdNotAvailable = -1;

		[DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
		private static extern int GetUserGeoID(SysGeoClass geoClass);

		[DllImport("kernel32.dll")]
		private static extern int GetUserDefaultLCID();

		[DllImport("kernel32.dll")]
		private static extern int GetGeoInfo(int geoid, GeoType type, StringBuilder lpGeoData, int cchData,
			   int langid);

		private Location _storedLocation = new DefaultLocation();

		public StoredLocationRepository()
		{
			// The task is not awaited, so a Get that arrives before it finishes queries Windows on
			// its own.
			Task.Run(InitializeStoredLocation);
		}

		private async Task InitializeStoredLocation()
		{
			var location = await Get();
			_storedLocation = location;
		}

		public Task<Location> Get(CancellationToken token = default)
		{
			// A DefaultLocation is treated as "nothing stored", so after a failed lookup every Get
			// queries Windows again.
			if (_storedLocation != null && _storedLocation is not DefaultLocation)
			{
				return Task.FromResult(_storedLocation);
			}

			try
			{
				// Each helper makes its own native lookups, and an exception from any of them
				// sends Get to the DefaultLocation fallback.
				var longitude = Longitude();
				var latitude = Latitude();
				var iso2Location = Iso2Location();
				var coordinates = new Coordinates(latitude, longitude);
				return Task.FromResult(new Location(coordinates, iso2Location));
			}
			catch (Exception)
			{
				return Task.FromResult<Location>(new DefaultLocation());
			}
		}

		public void Save(Location location)
		{
			_storedLocation = location;
		}


		private static string Iso2Location()
		{
			return GetGeoInfo(GeoType.Iso2);
		}

		private static double Longitude()
		{
			// Invariant culture makes the parse read '.' as the decimal point whatever the user's
			// locale is.
			return double.Parse(GetGeoInfo(GeoType.Longitude), NumberStyles.Any, CultureInfo.InvariantCulture);
		}

		private static double Latitude()
		{
			return double.Parse(GetGeoInfo(GeoType.Latitude), NumberStyles.Any, CultureInfo.InvariantCulture);
		}

		private static string GetGeoInfo(GeoType parameter)
		{
			// A geo id of -1 means Windows has no nation set, and the exception thrown here makes
			// Get fall back.
			var geoId = GetUserGeoID(SysGeoClass.Nation);
			if (GeoIdNotAvailable == geoId)
			{
				throw new ArgumentOutOfRangeException();
			}

			var lcID = GetUserDefaultLCID();
			// The buffer holds 100 characters and its capacity is passed as cchData; a return of 0
			// from GetGeoInfo means failure and becomes a Win32Exception.
			var sb = new StringBuilder(100);
			var result = GetGeoInfo(geoId, parameter, sb, sb.Capacity, lcID);
			if (0 == result)
			{
				throw new Win32Exception();
			}

			return sb.ToString();
		}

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
			OfficialLanguages = 0x000B,
		}

		private enum SysGeoClass
		{
			Nation = 16,
			Region = 14,
			All = 0
		}
	}
}
