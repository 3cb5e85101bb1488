/*
 * Resolves page markup expressions of the form "classKey, resourceKey" to global resource values
 * at run time. ParseExpression splits and checks the text when the page is compiled,
 * GetCodeExpression turns the resulting pair into a generated call to GetResource, and that static
 * method performs the lookup each time the page runs.
 */
using System;
using System.Web.Compilation;
using System.CodeDom;
using System.Web.UI;
using System.Web;

namespace Rentara.Web.Providers
{
    /// <summary>
    /// Expression builder for Resources with syntax:
    /// <%$ Resources: classKey, resourceKey %>
    /// </summary>
    public class NBResourceExpressionBuilder : ExpressionBuilder
    {

        /// <summary>
        /// Requires exactly one comma: "Strings, Title" becomes ["Strings", "Title"] after
        /// trimming, while no comma or two commas throw ArgumentException. The returned array is
        /// the parsedData later handed to GetCodeExpression.
        /// </summary>
        public override object ParseExpression(string expression,
           Type propertyType, ExpressionBuilderContext context)
        {
            if (String.IsNullOrEmpty(expression))
                throw new ArgumentException(
                   String.Format(System.Threading.Thread.CurrentThread.CurrentUICulture,
                   "Too few parameters.", expression));

            string classKey = null;
            string resourceKey = null;
            string[] parameters = expression.Split(',');
            if (parameters.Length > 2)
                throw new ArgumentException(
                  String.Format(System.Threading.Thread.CurrentThread.CurrentUICulture,
                  "Too many parameters.", expression));
            else if (parameters.Length == 1)
                throw new ArgumentException(
                  String.Format(System.Threading.Thread.CurrentThread.CurrentUICulture,
                  "Too few parameters.", expression));
            classKey = parameters[0].Trim();
            resourceKey = parameters[1].Trim();

            return new string[] { classKey, resourceKey };
        }

        public override CodeExpression GetCodeExpression(
           System.Web.UI.BoundPropertyEntry entry, object parsedData,
           ExpressionBuilderContext context)
        {
            // Emits NBResourceExpressionBuilder.GetResource("Strings", "Title") into the page
            // code, so the value is looked up per request instead of being fixed at compile time.
            string[] parameters = parsedData as string[];
            CodeTypeReferenceExpression factory =
                new CodeTypeReferenceExpression(typeof(NBResourceExpressionBuilder));
            string method = "GetResource";
            CodeMethodInvokeExpression invoke =
                new CodeMethodInvokeExpression(factory,
                method, new CodePrimitiveExpression(parameters[0]),
                new CodePrimitiveExpression(parameters[1]));

            return invoke;
        }

        /// <summary>
        /// Function to get resource with given expression
        /// (Generated code will call this function and sets its value
        /// to the corresponding property in the given class)
        /// </summary>
        /// <param name="classKey">Class key</param>
        /// <param name="resourceKey">Resource key</param>
        /// <returns>Resource</returns>
        public static object GetResource(string classKey, string resourceKey)
        {
            // The lookup uses the current UI culture, so the same keys can yield different
            // localized values per request.
            return HttpContext.GetGlobalResourceObject(classKey, resourceKey);
        }
    }
}
