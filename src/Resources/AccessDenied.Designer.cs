#pragma warning disable 1591

namespace Resources {
    
    
    /// <summary>
    ///   A class representing localized strings. Use: <see cref="Get"/>.
    ///   Calls using a default value wiil, however, store the default value fo the resource if it is missing (which can be upated in the resource editor as needed).
    ///   Syntax for the value of resources is described in http://msdn.microsoft.com/en-us/library/system.string.format.aspx .
    /// </summary>
    public sealed class AccessDenied {
        
        /// <summary>
        ///   Gets the localized string identified by <c>resourceName</c>.
        ///   Syntax for the value of resources is described in http://msdn.microsoft.com/en-us/library/system.string.format.aspx .
        /// </summary>
        /// <param name="resourceName">Name of the resource.</param>
        /// <returns>Resource value or a default string if the resource could not be found</returns>
        public static string Get(string resourceName) {
            var value = global::System.Web.HttpContext.GetGlobalResourceObject("AccessDenied", resourceName) as string;
            return value ?? string.Format("[AccessDenied.{0}]", resourceName);
        }
        
        /// <summary>
        ///   Gets the localized string identified by <c>resourceName</c>.
        ///   If the resource does not exist, it will be stored with this default <c>defaultValue</c>.
        ///   Syntax for the value of resources is described in http://msdn.microsoft.com/en-us/library/system.string.format.aspx .
        /// </summary>
        /// <param name="resourceName">Name of the resource.</param>
        /// <param name="defaultValue">Default Value to apply when the resource is missing.</param>
        /// <returns>Resource value or a default string if the resource could not be found</returns>
        /// <remarks>Changing this default value in the code will have no effect; you should update the default via the resoruce editor or by manually setting a new value.</remarks>
        public static string Get(string resourceName, string defaultValue) {
            var value = global::System.Web.HttpContext.GetGlobalResourceObject("AccessDenied", resourceName) as string;
            if (value == null && !string.IsNullOrEmpty(defaultValue)) {
                Rentara.Repository.NBResourceRepository.Current.SetResource("AccessDenied", resourceName, "", defaultValue);
                value = defaultValue;
            }
            return value ?? string.Format("[AccessDenied.{0}]", resourceName);
        }
        
        public static object dontHaveAccessToTicket {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccessDenied", "dontHaveAccessToTicket");
            }
        }
        
        public static object notAdmin {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccessDenied", "notAdmin");
            }
        }
        
        public static object notLoggedIn {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccessDenied", "notLoggedIn");
            }
        }
        
        public static object notOperator {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccessDenied", "notOperator");
            }
        }
        
        public static object notOwner {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccessDenied", "notOwner");
            }
        }
        
        public static object notPartOfSupport {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccessDenied", "notPartOfSupport");
            }
        }
        
        public static object notRegToYou {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccessDenied", "notRegToYou");
            }
        }
    }
}

#pragma warning restore 1591
