namespace LorbeRel.Resources.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Exceptions {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Exceptions() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LorbeRel.Resources.Properties.Exceptions", typeof(Exceptions).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AdapterNameNotUsedWithOpenVpn {
            get {
                return ResourceManager.GetString("AdapterNameNotUsedWithOpenVpn", resourceCulture);
            }
        }
        
        public static string AddressFamilyNotSupportedInOvpnConfiguration {
            get {
                return ResourceManager.GetString("AddressFamilyNotSupportedInOvpnConfiguration", resourceCulture);
            }
        }
        
        public static string CacheFileIsEmpty {
            get {
                return ResourceManager.GetString("CacheFileIsEmpty", resourceCulture);
            }
        }
        
        public static string CacheFileIsNotFound {
            get {
                return ResourceManager.GetString("CacheFileIsNotFound", resourceCulture);
            }
        }
        
        public static string CantReconnectToServer {
            get {
                return ResourceManager.GetString("CantReconnectToServer", resourceCulture);
            }
        }
        
        public static string CommunicationWithTheLorbeRelProcessFailed {
            get {
                return ResourceManager.GetString("CommunicationWithTheLorbeRelProcessFailed", resourceCulture);
            }
        }
        
        public static string ConnectionTimeout {
            get {
                return ResourceManager.GetString("ConnectionTimeout", resourceCulture);
            }
        }
        
        public static string CouldNotDownloadConfigFile {
            get {
                return ResourceManager.GetString("CouldNotDownloadConfigFile", resourceCulture);
            }
        }
        
        public static string CouldNotReadTemplateFile {
            get {
                return ResourceManager.GetString("CouldNotReadTemplateFile", resourceCulture);
            }
        }
        
        public static string CouldNotWriteTemplateFile {
            get {
                return ResourceManager.GetString("CouldNotWriteTemplateFile", resourceCulture);
            }
        }
        
        public static string ErrorCodeErrorMessage {
            get {
                return ResourceManager.GetString("ErrorCodeErrorMessage", resourceCulture);
            }
        }
        
        public static string ErrorLoadingSettings {
            get {
                return ResourceManager.GetString("ErrorLoadingSettings", resourceCulture);
            }
        }
        
        public static string ErrorWhileRetrievingRecommendedServers {
            get {
                return ResourceManager.GetString("ErrorWhileRetrievingRecommendedServers", resourceCulture);
            }
        }
        
        public static string ErrorWhileRetrievingServerConfigurations {
            get {
                return ResourceManager.GetString("ErrorWhileRetrievingServerConfigurations", resourceCulture);
            }
        }
        
        public static string FailedToApplyXlstTransform {
            get {
                return ResourceManager.GetString("FailedToApplyXlstTransform", resourceCulture);
            }
        }
        
        public static string FailedToChangePassword {
            get {
                return ResourceManager.GetString("FailedToChangePassword", resourceCulture);
            }
        }
        
        public static string FailedToCommunicateWithCDN {
            get {
                return ResourceManager.GetString("FailedToCommunicateWithCDN", resourceCulture);
            }
        }
        
        public static string FailedToConnect {
            get {
                return ResourceManager.GetString("FailedToConnect", resourceCulture);
            }
        }
        
        public static string FailedToConnectToEndpoint {
            get {
                return ResourceManager.GetString("FailedToConnectToEndpoint", resourceCulture);
            }
        }
        
        public static string FailedToDownloadServers {
            get {
                return ResourceManager.GetString("FailedToDownloadServers", resourceCulture);
            }
        }
        
        public static string FailedToGetCybersecHostsFromProgramFiles {
            get {
                return ResourceManager.GetString("FailedToGetCybersecHostsFromProgramFiles", resourceCulture);
            }
        }
        
        public static string FailedToGetGZipStream {
            get {
                return ResourceManager.GetString("FailedToGetGZipStream", resourceCulture);
            }
        }
        
        public static string FailedToGetIP {
            get {
                return ResourceManager.GetString("FailedToGetIP", resourceCulture);
            }
        }
        
        public static string FailedToGetValsaLiaConfiguration {
            get {
                return ResourceManager.GetString("FailedToGetValsaLiaConfiguration", resourceCulture);
            }
        }
        
        public static string FailedToGetValsaLiaServerConfiguration {
            get {
                return ResourceManager.GetString("FailedToGetValsaLiaServerConfiguration", resourceCulture);
            }
        }
        
        public static string FailedToGetValsaLiaUserConfiguration {
            get {
                return ResourceManager.GetString("FailedToGetValsaLiaUserConfiguration", resourceCulture);
            }
        }
        
        public static string FailedToGetServersBecauseVpnState {
            get {
                return ResourceManager.GetString("FailedToGetServersBecauseVpnState", resourceCulture);
            }
        }
        
        public static string FailedToLoadServersFromCache {
            get {
                return ResourceManager.GetString("FailedToLoadServersFromCache", resourceCulture);
            }
        }
        
        public static string FailedToProceedRequest {
            get {
                return ResourceManager.GetString("FailedToProceedRequest", resourceCulture);
            }
        }
        
        public static string FailedToReadFile {
            get {
                return ResourceManager.GetString("FailedToReadFile", resourceCulture);
            }
        }
        
        public static string FailedToResetPassword {
            get {
                return ResourceManager.GetString("FailedToResetPassword", resourceCulture);
            }
        }
        
        public static string FailedToWriteOpenVpnConfigurationFileToDisk {
            get {
                return ResourceManager.GetString("FailedToWriteOpenVpnConfigurationFileToDisk", resourceCulture);
            }
        }
        
        public static string InvalidDataWhileRetrievingRecommendedServers {
            get {
                return ResourceManager.GetString("InvalidDataWhileRetrievingRecommendedServers", resourceCulture);
            }
        }
        
        public static string MaxRetryAttemptsExceeded {
            get {
                return ResourceManager.GetString("MaxRetryAttemptsExceeded", resourceCulture);
            }
        }
        
        public static string NoInternetExceptionText {
            get {
                return ResourceManager.GetString("NoInternetExceptionText", resourceCulture);
            }
        }
        
        public static string NoInternetToProceed {
            get {
                return ResourceManager.GetString("NoInternetToProceed", resourceCulture);
            }
        }
        
        public static string ValsaLiaEmptyPrivateKey {
            get {
                return ResourceManager.GetString("ValsaLiaEmptyPrivateKey", resourceCulture);
            }
        }
        
        public static string PropertyExpressionIsInvalid {
            get {
                return ResourceManager.GetString("PropertyExpressionIsInvalid", resourceCulture);
            }
        }
        
        public static string ProtocolNotSupportedInOvpnConfiguration {
            get {
                return ResourceManager.GetString("ProtocolNotSupportedInOvpnConfiguration", resourceCulture);
            }
        }
        
        public static string RecommendationsReturnedEmptyList {
            get {
                return ResourceManager.GetString("RecommendationsReturnedEmptyList", resourceCulture);
            }
        }
        
        public static string RequestFailed {
            get {
                return ResourceManager.GetString("RequestFailed", resourceCulture);
            }
        }
        
        public static string ResponseStatusCodeDoesNotIndicateSuccess {
            get {
                return ResourceManager.GetString("ResponseStatusCodeDoesNotIndicateSuccess", resourceCulture);
            }
        }
        
        public static string ServerDidNotSendRequiredTokens {
            get {
                return ResourceManager.GetString("ServerDidNotSendRequiredTokens", resourceCulture);
            }
        }
        
        public static string ServerDidNotSendResponseBody {
            get {
                return ResourceManager.GetString("ServerDidNotSendResponseBody", resourceCulture);
            }
        }
        
        public static string ServiceCredentialsDoesNotExist {
            get {
                return ResourceManager.GetString("ServiceCredentialsDoesNotExist", resourceCulture);
            }
        }
        
        public static string SorryIcrash {
            get {
                return ResourceManager.GetString("SorryIcrash", resourceCulture);
            }
        }
        
        public static string SynchronizationContextIsNotSet {
            get {
                return ResourceManager.GetString("SynchronizationContextIsNotSet", resourceCulture);
            }
        }
        
        public static string ThereIsNoInternetConnectionToPoceedRequest {
            get {
                return ResourceManager.GetString("ThereIsNoInternetConnectionToPoceedRequest", resourceCulture);
            }
        }
        
        public static string TimeoutOccuredGettingFallbackDnsHosts {
            get {
                return ResourceManager.GetString("TimeoutOccuredGettingFallbackDnsHosts", resourceCulture);
            }
        }
        
        public static string TimeoutWaitingForMutexAccess {
            get {
                return ResourceManager.GetString("TimeoutWaitingForMutexAccess", resourceCulture);
            }
        }
        
        public static string UnableToParseToEnum {
            get {
                return ResourceManager.GetString("UnableToParseToEnum", resourceCulture);
            }
        }
        
        public static string UnhandledException {
            get {
                return ResourceManager.GetString("UnhandledException", resourceCulture);
            }
        }
        
        public static string VpnConnectionNotValsalia {
            get {
                return ResourceManager.GetString("VpnConnectionNotValsalia", resourceCulture);
            }
        }
        
        public static string VpnConnectionNull {
            get {
                return ResourceManager.GetString("VpnConnectionNull", resourceCulture);
            }
        }
        
        public static string VpnCredentialsNotReached {
            get {
                return ResourceManager.GetString("VpnCredentialsNotReached", resourceCulture);
            }
        }
        
        public static string VpnProtocolIsNotSupported {
            get {
                return ResourceManager.GetString("VpnProtocolIsNotSupported", resourceCulture);
            }
        }
        
        public static string VpnTechnologyIsNotSupported {
            get {
                return ResourceManager.GetString("VpnTechnologyIsNotSupported", resourceCulture);
            }
        }
    }
}
