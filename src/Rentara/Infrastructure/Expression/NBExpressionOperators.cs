/*
 * Lists the arithmetic, comparison and logical operators an expression node can hold, with Unknown
 * as the zero default.
 */
namespace Rentara.Infrastructure.Expression
{
    public enum NBExpressionOperators
    {
        Unknown = 0,
        Add = 1,
        Sub = 2,
        Mul = 3,
        Div = 4,
        Mod=5,
        Pow = 6,
        Equal = 7,
        NotEqual = 8,
        LessThen = 9,
        GreaterThen = 10,
        LesserOrEqual = 11,
        GreaterOrEqual = 12,
        LogicalAnd = 13,
        LogicalOr = 14
    }
}
