/*
 * Two static helpers: one converts any object to a nullable DateTime and turns any conversion
 * exception into null; the other returns a fallback when the value is null.
 */
using System;

namespace Rentara.Infrastructure
{
    public class ConvertTool
    {
        public static DateTime? ToDateTime(object o)
        {
            try
            {
                DateTime dt = Convert.ToDateTime(o);
                return dt;
            }
            catch
            {
                return null;
            }
        }

        public static object IsNull(object orgVal, object defaultVal)
        {
            if (orgVal != null)
                return orgVal;
            else
                return defaultVal;
        }
    }
}
