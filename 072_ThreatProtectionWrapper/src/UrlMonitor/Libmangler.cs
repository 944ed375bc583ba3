/*
 * Binds the native libmangler library to ILibmangler through P/Invoke with the cdecl convention.
 * Each native entry returns a pointer to a reply string. Control calls read that string with
 * GetString and hand it to ShouldNotBeEmpty. Queries run it through MapResponse into the Wrapper*
 * contracts, and AutoMapper then turns those into the core models. Filter states go the other way:
 * ReferrerFilterState is mapped to an int and cast to LibmanglerUserFilterState. An optional
 * reporter callback sends the library's own messages to NLog.
 */
using System;
using System.Runtime.InteropServices;
using AutoMapper;
using NLog;
using ThreatProtection.Wrapper.Contracts.UrlMonitor;
using ThreatProtection.Wrapper.Extensions;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Models.Settings;
using ThreatProtectionService.Core.Models.UrlMonitor;
using ThreatProtectionService.Infrastructure.Interfaces.Wrapper;
using Referrer = ThreatProtectionService.Core.Models.UrlMonitor.Referrer;

namespace ThreatProtection.Wrapper.UrlMonitor
{
    public class Libmangler : ILibmangler
    {
        private const string ThreatProtectionLibrary = "libmangler";

        private readonly ILogger _log;

        /// <summary>
        /// Maps Wrapper* contracts to core models and turns ReferrerFilterState into the int the
        /// native enum expects.
        /// </summary>
        private readonly IMapper _mapper;

        /// <summary>
        /// Function pointer most recently registered by SetupDebugCallback.
        /// </summary>
        private IntPtr _callbackPointer;

        /// <summary>
        /// Holding the delegate in a field keeps it reachable while native code holds the pointer
        /// made from it.
        /// </summary>
        private DelegateCallback _callbackDelegate;

        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_Start();

        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_Stop();

        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_Exit();

        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_Init(int port, IntPtr cert, IntPtr key, IntPtr path, int update_interval,
            IntPtr database_path, IntPtr app_name, IntPtr app_version, int events_prod);

        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_GenerateCertificate(IntPtr name);

        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_SetToken(IntPtr name);
        
        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_SetEndpoint(IntPtr name);

        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_Stats_GetReferersInfo(long since);

        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_Stats_GetRefererInfo(int refid, long since);

        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_Categories_Get();

        /// <summary>
        /// The bool uses default P/Invoke bool marshaling, a four-byte value.
        /// </summary>
        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_Categories_SetEnable(int cat_id, bool enable);

        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_UserFilter_SetNarrow(int referer_id, int url_id,
            LibmanglerUserFilterState state);

        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_UserFilter_UpdateAllNarrowForReferrer(int referer_id,
            LibmanglerUserFilterState state);

        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_UserFilter_SetWide(int referer_id, LibmanglerUserFilterState state);

        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_UserFilter_Clear();

        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_UserFilter_ClearOne(int referer_id);

        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_Stats_Clear();

        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_Stats_ClearOne(int referer_id);

        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_SetReporterCallback(IntPtr callback);
        
        [DllImport(ThreatProtectionLibrary, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr LibMangler_Version();

        public Libmangler(IMapper mapper, ILogger log)
        {
            _mapper = mapper;
            _log = log;
        }

        public void Start()
        {
            // The reply string goes to ShouldNotBeEmpty. Every void method below does the same
            // except Init, SetEndpoint and UnsetDebugCallback.
            LibMangler_Start().GetString().ShouldNotBeEmpty();
        }

        public void Stop()
        {
            LibMangler_Stop().GetString().ShouldNotBeEmpty();
        }

        public void Shutdown()
        {
            LibMangler_Exit().GetString().ShouldNotBeEmpty();
        }

        public void Init(string certificate, string privateKey, string configLocation, int updateInterval,
            string analyticsDatabasePath, string appVersion, string appName, bool isProd, int proxyPort)
        {
            // Version() makes its own native call here, before LibMangler_Init has run.
            _log.Info("Initialize Libmangler " + Environment.CurrentDirectory + " " + Version());
            // Native order differs from this method's parameters. The port comes first, the config
            // path gets a trailing backslash (C:\cfg becomes C:\cfg\), app name comes before
            // version, and isProd becomes 1 or 0.
            var result = LibMangler_Init(proxyPort, certificate.AsIntPtr(), privateKey.AsIntPtr(),
                (configLocation + "\\").AsIntPtr(), updateInterval, analyticsDatabasePath.AsIntPtr(),
                appName.AsIntPtr(), appVersion.AsIntPtr(),
                isProd ? 1 : 0);
            // This reply is written to the log instead of going through ShouldNotBeEmpty.
            _log.Info("Initialize Libmangler result: " + result.GetString());
        }

        public Certification GenerateCertificate(string issuer)
        {
            // Here GetString runs before MapResponse, whereas the stats and category queries apply
            // MapResponse to the pointer itself.
            var response = LibMangler_GenerateCertificate(issuer.AsIntPtr()).GetString()
                .MapResponse<WrapperCertification>();
            return _mapper.Map<WrapperCertification, Certification>(response.Data);
        }

        public void SetToken(string token)
        {
            LibMangler_SetToken(token.AsIntPtr()).GetString().ShouldNotBeEmpty();
        }

        public void SetEndpoint(string apiEndpoint)
        {
            LibMangler_SetEndpoint(apiEndpoint.AsIntPtr());
        }

        public Referrer[] GetReferrers(DateTimeOffset sinceDateTime)
        {
            // ToUnixTime turns sinceDateTime into the long the native call takes. AutoMapper then
            // maps the array element by element.
            var response = LibMangler_Stats_GetReferersInfo(sinceDateTime.ToUnixTime())
                .MapResponse<WrapperReferrer[]>();
            return _mapper.Map<WrapperReferrer[], Referrer[]>(response.Data);
        }

        public ReferrerInfo[] GetReferrerInfo(int referrerId, DateTimeOffset sinceDateTime)
        {
            // Same shape as GetReferrers, narrowed to one referrer id.
            var response = LibMangler_Stats_GetRefererInfo(referrerId, sinceDateTime.ToUnixTime())
                .MapResponse<WrapperReferrerInfo[]>();
            return _mapper.Map<WrapperReferrerInfo[], ReferrerInfo[]>(response.Data);
        }

        public UrlCategory[] GetCategories()
        {
            var response = LibMangler_Categories_Get().MapResponse<WrapperUrlCategory[]>();
            return _mapper.Map<WrapperUrlCategory[], UrlCategory[]>(response.Data);
        }

        public void SetCategoryEnable(int categoryId, bool enabled)
        {
            LibMangler_Categories_SetEnable(categoryId, enabled).GetString().ShouldNotBeEmpty();
        }

        public void SetReferrerUrlFilter(int referrerId, int urlId, ReferrerFilterState state)
        {
            // The AutoMapper profile must yield 1, 2 or 3 for each ReferrerFilterState. The cast
            // accepts any int without checking it.
            LibMangler_UserFilter_SetNarrow(referrerId, urlId, (LibmanglerUserFilterState)_mapper.Map<ReferrerFilterState, int>(state)).GetString().ShouldNotBeEmpty();
        }

        public void SetReferrerAllUrlsFilter(int referrerId, ReferrerFilterState state)
        {
            // One native call applies the state to every per-URL entry of the referrer.
            LibMangler_UserFilter_UpdateAllNarrowForReferrer(referrerId, (LibmanglerUserFilterState)_mapper.Map<ReferrerFilterState, int>(state)).GetString().ShouldNotBeEmpty();
        }


        public void SetReferrerFilter(int referrerId, ReferrerFilterState state)
        {
            // The wide filter takes no URL id and is set on the referrer as a whole.
            LibMangler_UserFilter_SetWide(referrerId, (LibmanglerUserFilterState)_mapper.Map<ReferrerFilterState, int>(state)).GetString().ShouldNotBeEmpty();
        }

        /// <summary>
        /// Without an id every user filter is cleared; the overload below clears one referrer's
        /// filters.
        /// </summary>
        public void ClearFilters()
        {
            LibMangler_UserFilter_Clear().GetString().ShouldNotBeEmpty();
        }

        public void ClearFilters(int referrerId)
        {
            LibMangler_UserFilter_ClearOne(referrerId).GetString().ShouldNotBeEmpty();
        }

        /// <summary>
        /// The same split for statistics: every referrer here, one referrer in the overload below.
        /// </summary>
        public void ClearStats()
        {
            LibMangler_Stats_Clear().GetString().ShouldNotBeEmpty();
        }

        public void ClearStats(int referrerId)
        {
            LibMangler_Stats_ClearOne(referrerId).GetString().ShouldNotBeEmpty();
        }

        public void SetupDebugCallback()
        {
            // The field takes the delegate before its pointer is made. Calling this again replaces
            // both fields and registers the new pointer.
            _callbackDelegate = LoggerCallback;
            _callbackPointer = _callbackDelegate.AsIntPtr();
            LibMangler_SetReporterCallback(_callbackPointer).GetString().ShouldNotBeEmpty();
        }

        public void UnsetDebugCallback()
        {
            // Hands the native library a null pointer in place of the callback. The stored
            // delegate stays in its field.
            LibMangler_SetReporterCallback(IntPtr.Zero);
        }

        public string Version()
        {
            return LibMangler_Version().GetString();
        }

        /// <summary>
        /// Both arguments arrive as raw pointers: the level as a pointer-sized integer, the message
        /// as a string pointer.
        /// </summary>
        public delegate void DelegateCallback(IntPtr level, IntPtr message);

        private void LoggerCallback(IntPtr level, IntPtr data)
        {
            var message = data.GetString();
            // Null messages are dropped. ToInt32 throws OverflowException in a 64-bit process if
            // the level lies outside the int range.
            if (message != null) Log(level.ToInt32(), message);
        }

        private void Log(int level, string message)
        {
            message = $"[LibmanglerInternal] {message}";
            // Levels 0 and 1 go to Debug, and 2 and 3 go to Trace. Any other level, such as 4 or
            // -1, is dropped.
            switch (level)
            {
                case 0:
                case 1:
                    _log.Debug(message);
                    return;
                case 2:
                case 3:
                    _log.Trace(message);
                    return;
                default:
                    return;
            }
        }
    }
}
