/*
 * Parses source text with NBExprParser and evaluates the tree in an NBExprRuntime. It checks
 * precedence and left grouping, power, comparison and logical results, built-in functions and pi,
 * and names the caller supplies through the Variables dictionary or the request callbacks. It also
 * checks that bad input fails.
 */
using System;
using Rentara.Infrastructure.Expression;
using Xunit;

namespace Enterprise.Tests
{
    public class ExpressionTests
    {
        /// <summary>
        /// Each call parses once and runs the tree in a fresh runtime, unless the test passes one
        /// that carries variables or handlers.
        /// </summary>
        private static object Run(string source, NBExprRuntime runtime = null)
        {
            return (runtime ?? new NBExprRuntime()).Execute(new NBExprParser(source).Parse());
        }

        [Fact]
        public void ArithmeticComparisonsFunctionsAndVariables()
        {
            Assert.Equal(14.0, Convert.ToDouble(Run("2 + 3 * 4")));
            Assert.Equal(20.0, Convert.ToDouble(Run("(2 + 3) * 4")));
            // 10 - 4 - 4 gives 2 only with left-to-right grouping; grouping from the right would
            // give 10.
            Assert.Equal(2.0, Convert.ToDouble(Run("10 - 4 - 4")));
            Assert.Equal(1024.0, Convert.ToDouble(Run("2 ** 10")));
            Assert.Equal(-1.5, Convert.ToDouble(Run("-3 / 2.0")));
            // Comparisons are expected to yield the int 1 or 0, while && yields a bool, as the
            // exact-type asserts here and below show; 2 + 1 binds tighter than >=.
            Assert.Equal(1, Run("3 >= 2 + 1"));
            Assert.Equal(0, Run("1 != 1"));
            Assert.Equal(1.0, Convert.ToDouble(Run("7 % 3")));
            Assert.Equal(1, Run("1 <> 2"));
            Assert.Equal(true, Run("1 < 2 && 2 < 3"));
            Assert.Equal(5.0, Convert.ToDouble(Run("max(abs(-5), min(2, 3))")));
            Assert.Equal(3.0, Convert.ToDouble(Run("sqrt(9)")));
            Assert.Equal(Math.PI * 2, Convert.ToDouble(Run("pi * 2")));
            Assert.Equal(Math.PI * 2, Convert.ToDouble(Run("π * 2")));

            NBExprRuntime runtime = new NBExprRuntime();
            runtime.Variables["Price"] = 10;
            runtime.OnRequestVariable += arg => { if (arg.Ident == "qty") arg.Value = 3; };
            runtime.OnRequestFunction += arg => { if (arg.Ident == "vat") arg.Value = Convert.ToDouble(arg.Arguments[0]) * 1.25; };
            // Price is stored with a capital P but read as price, so the lookup is expected to
            // ignore case. qty comes from the variable callback and vat from the function
            // callback: 10 * 3 = 30, then 30 * 1.25 = 37.5.
            Assert.Equal(37.5, Convert.ToDouble(Run("vat(price * qty)", runtime)));
        }

        [Fact]
        public void LogicalResultsNegativeLiteralsAndStrings()
        {
            // The bool result of && compares equal to 1, so logical and numeric results can be
            // mixed in comparisons.
            Assert.Equal(1, Run("(1 < 2 && 2 < 3) == 1"));
            Assert.Equal(true, Run("1 < 2 && 2 < 3 || 0"));
            // A minus right after an operator is read as the sign of the literal that follows.
            Assert.Equal(-6.0, Convert.ToDouble(Run("2 * -3")));
            Assert.Equal(-1.0, Convert.ToDouble(Run("2 + -3")));

            NBExprRuntime runtime = new NBExprRuntime();
            runtime.OnRequestFunction += arg => { if (arg.Ident == "len") arg.Value = ((string)arg.Arguments[0]).Length; };
            // A string literal reaches a caller's function as a string argument: 3 + 1 = 4.
            Assert.Equal(4.0, Convert.ToDouble(Run("len(\"abc\") + 1", runtime)));
        }

        [Fact]
        public void ErrorsAreReported()
        {
            // Each case must throw exactly Exception: an unknown operator, two operands with no
            // operator, a missing left operand, an unknown name, an unknown function, and a wrong
            // argument count.
            Assert.Throws<Exception>(() => Run("2 $ 3"));
            Assert.Throws<Exception>(() => Run("2 3"));
            Assert.Throws<Exception>(() => Run("* 3"));
            Assert.Throws<Exception>(() => Run("unknown + 1"));
            Assert.Throws<Exception>(() => Run("nofunc(1)"));
            Assert.Throws<Exception>(() => Run("sqrt(1, 2)"));
        }
    }
}
