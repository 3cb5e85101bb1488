/*
 * Gives the NBEditor control its texts from the global resource class "NBEditor" through
 * HttpContext.GetGlobalResourceObject. The two Get methods return a string, never null: a missing
 * text becomes the marker "[NBEditor.name]", and the second Get also stores a given default
 * through NBResourceRepository. The tool properties return whatever the provider gives, with no
 * marker and no default.
 */
using System.Web;

namespace Resources
{
    /// <summary>
    /// Texts of the NBEditor control (class key "NBEditor"), read from BASE_Resources through the resource provider.
    /// </summary>
    public sealed class NBEditor
    {
        /// <summary>
        /// The as-cast turns a missing or non-string resource into the marker. For example,
        /// resourceName "toolSave" gives "[NBEditor.toolSave]".
        /// </summary>
        public static string Get(string resourceName)
        {
            string res = HttpContext.GetGlobalResourceObject("NBEditor", resourceName) as string;
            // Returning a marker instead of null lets callers output the result directly, and the
            // name of the missing key shows in the output.
            return res != null ? res : string.Format("[NBEditor.{0}]", resourceName);
        }

        /// <summary>
        /// With a non-empty default and no stored text, the default is stored and returned at once.
        /// A null or empty default gives the marker, as the one-argument Get does.
        /// </summary>
        public static string Get(string resourceName, string defaultValue)
        {
            // Same lookup as the one-argument Get. The default is used only when this gives null,
            // so a stored empty string is returned as it is.
            string res = HttpContext.GetGlobalResourceObject("NBEditor", resourceName) as string;
            // If the returned value is null and a default value exists, save the default value
            if (res == null && !string.IsNullOrEmpty(defaultValue))
            {
                // Stores the default under the same class key and resource name that the lookup
                // above uses.
                Rentara.Repository.NBResourceRepository.Current.SetResource("NBEditor", resourceName, "", defaultValue);
                // The value returned is the default itself; it is not read back after being
                // stored.
                res = defaultValue;
            }
            return res != null ? res : string.Format("[NBEditor.{0}]", resourceName);
        }

        /// <summary>
        /// Unlike Get, each tool property returns the resource object itself rather than a string,
        /// with no marker and no default.
        /// </summary>
        public static object toolUndo
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolUndo"); }
        }

        public static object toolRedo
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolRedo"); }
        }

        public static object toolFontColor
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolFontColor"); }
        }

        public static object toolBackColor
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolBackColor"); }
        }

        public static object toolBold
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolBold"); }
        }

        public static object toolItalic
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolItalic"); }
        }

        public static object toolUnderline
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolUnderline"); }
        }

        public static object toolJustifyLeft
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolJustifyLeft"); }
        }

        public static object toolJustifyCenter
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolJustifyCenter"); }
        }

        public static object toolJustifyRight
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolJustifyRight"); }
        }

        public static object toolJustifyFull
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolJustifyFull"); }
        }

        public static object toolIndentInc
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolIndentInc"); }
        }

        public static object toolIndentDec
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolIndentDec"); }
        }

        public static object toolInsertHR
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolInsertHR"); }
        }

        public static object toolInsertOrderedList
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolInsertOrderedList"); }
        }

        public static object toolInsertUnorderedList
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolInsertUnorderedList"); }
        }

        public static object toolImageManager
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolImageManager"); }
        }

        public static object toolLinkManager
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolLinkManager"); }
        }

        public static object toolUnlink
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolUnlink"); }
        }

        public static object toolFont
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolFont"); }
        }

        public static object toolFontSize
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolFontSize"); }
        }

        /// <summary>
        /// The FormatP to FormatH6 properties each read their own key with no shared lookup, so a
        /// new heading level needs a property of its own.
        /// </summary>
        public static object toolFormatP
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolFormatP"); }
        }

        public static object toolFormatH1
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolFormatH1"); }
        }

        public static object toolFormatH2
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolFormatH2"); }
        }

        public static object toolFormatH3
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolFormatH3"); }
        }

        public static object toolFormatH4
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "toolFormatH4"); }
        }

        /// <summary>
        /// From here on, the property names and the keys they read start with a capital T, unlike
        /// the tool properties above. Each key matches its property name exactly, so renaming one
        /// means renaming the resource key as well.
        /// </summary>
        public static object ToolFormatH5
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "ToolFormatH5"); }
        }

        public static object ToolFormatH6
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "ToolFormatH6"); }
        }

        public static object ToolDocumentManager
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "ToolDocumentManager"); }
        }

        public static object ToolFontFormat
        {
            get { return HttpContext.GetGlobalResourceObject("NBEditor", "ToolFontFormat"); }
        }
    }
}
