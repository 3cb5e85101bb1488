#pragma warning disable 1591

namespace Resources {
    
    
    /// <summary>
    ///   A class representing localized strings. Use: <see cref="Get"/>.
    ///   Calls using a default value wiil, however, store the default value fo the resource if it is missing (which can be upated in the resource editor as needed).
    ///   Syntax for the value of resources is described in http://msdn.microsoft.com/en-us/library/system.string.format.aspx .
    /// </summary>
    public sealed class DatePicker {
        
        /// <summary>
        ///   Gets the localized string identified by <c>resourceName</c>.
        ///   Syntax for the value of resources is described in http://msdn.microsoft.com/en-us/library/system.string.format.aspx .
        /// </summary>
        /// <param name="resourceName">Name of the resource.</param>
        /// <returns>Resource value or a default string if the resource could not be found</returns>
        public static string Get(string resourceName) {
            var value = global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", resourceName) as string;
            return value ?? string.Format("[DatePicker.{0}]", resourceName);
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
            var value = global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", resourceName) as string;
            if (value == null && !string.IsNullOrEmpty(defaultValue)) {
                Rentara.Repository.NBResourceRepository.Current.SetResource("DatePicker", resourceName, "", defaultValue);
                value = defaultValue;
            }
            return value ?? string.Format("[DatePicker.{0}]", resourceName);
        }
        
        public static object April {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "April");
            }
        }
        
        public static object August {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "August");
            }
        }
        
        public static object December {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "December");
            }
        }
        
        public static object February {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "February");
            }
        }
        
        public static object Friday {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "Friday");
            }
        }
        
        public static object January {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "January");
            }
        }
        
        public static object July {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "July");
            }
        }
        
        public static object June {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "June");
            }
        }
        
        public static object March {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "March");
            }
        }
        
        public static object May {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "May");
            }
        }
        
        public static object Monday {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "Monday");
            }
        }
        
        public static object Next {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "Next");
            }
        }
        
        public static object November {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "November");
            }
        }
        
        public static object October {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "October");
            }
        }
        
        public static object Previous {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "Previous");
            }
        }
        
        public static object Saturday {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "Saturday");
            }
        }
        
        public static object September {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "September");
            }
        }
        
        public static object Sunday {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "Sunday");
            }
        }
        
        public static object Thursday {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "Thursday");
            }
        }
        
        public static object Tuesday {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "Tuesday");
            }
        }
        
        public static object Wednesday {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "Wednesday");
            }
        }
        
        public static object WeekHeader {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("DatePicker", "WeekHeader");
            }
        }
    }
}

#pragma warning restore 1591
