namespace LorbeRel.Resources.Properties {
    public partial class Translations {
        
        public static string FailedToConnectText {
            get {
                return ResourceManager.GetString("FailedToConnectText", resourceCulture);
            }
        }
        
        public static string IncorrectLoginDataText {
            get {
                return ResourceManager.GetString("IncorrectLoginDataText", resourceCulture);
            }
        }
        
        public static string ServiceUnreachableText {
            get {
                return ResourceManager.GetString("ServiceUnreachableText", resourceCulture);
            }
        }
        
        public static string UnauthorizedText {
            get {
                return ResourceManager.GetString("UnauthorizedText", resourceCulture);
            }
        }
        
        public static string ConnectionTimedOutWithDotText {
            get {
                return ResourceManager.GetString("ConnectionTimedOutWithDotText", resourceCulture);
            }
        }
    }
}
