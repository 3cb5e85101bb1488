/*
 * These types describe a parsed expression: tokens made of a type and their text, and a tree whose
 * inner nodes are binary operations and whose leaves are int, float or string literals, variables,
 * or function calls with argument subexpressions. A binary node holds its operator and two
 * operands, and its priority comes from the operator. GetOp turns operator text into the operator
 * enum.
 */
namespace Rentara.Infrastructure.Expression
{
    /// <summary>
    /// A token read by NBExprParser.
    /// </summary>
    public class NBToken
    {
        /// <summary>
        /// Type and Value have private setters, so a token cannot change after it is built.
        /// </summary>
        public NBToken(NBTokenType type, string value)
        {
            Type = type;
            Value = value;
        }

        public NBTokenType Type { get; private set; }
        public string Value { get; private set; }
    }

    /// <summary>
    /// A node of the expression tree that NBExprParser builds and NBExprRuntime executes.
    /// </summary>
    public abstract class NBExpression
    {
    }

    /// <summary>
    /// A binary operation.
    /// </summary>
    public class NBArithExpression : NBExpression
    {
        public NBExpressionOperators Op { get; set; }
        public NBExpression Left { get; set; }
        public NBExpression Right { get; set; }

        /// <summary>
        /// Binding strength: a higher priority is computed first.
        /// </summary>
        public int Priority
        {
            get
            {
                // Higher priority binds tighter. In "1 + 2 * 3", Mul (5) beats Add (4), so the
                // multiplication is grouped first.
                switch (Op)
                {
                    case NBExpressionOperators.LogicalOr: return 1;
                    case NBExpressionOperators.LogicalAnd: return 2;
                    case NBExpressionOperators.Add:
                    case NBExpressionOperators.Sub: return 4;
                    case NBExpressionOperators.Mul:
                    case NBExpressionOperators.Div:
                    case NBExpressionOperators.Mod: return 5;
                    case NBExpressionOperators.Pow: return 6;
                    // Every operator not listed, such as the comparisons and Unknown, lands
                    // between && (2) and + (4). So "a + 1 < b && c" groups as ((a + 1) < b) && c.
                    default: return 3;
                }
            }
        }

        public static NBExpressionOperators GetOp(string op)
        {
            // Matching is exact on the whole string: "**" is Pow and "*" is Mul. Both "!=" and
            // "<>" map to NotEqual.
            switch (op)
            {
                case "+": return NBExpressionOperators.Add;
                case "-": return NBExpressionOperators.Sub;
                case "*": return NBExpressionOperators.Mul;
                case "/": return NBExpressionOperators.Div;
                case "%": return NBExpressionOperators.Mod;
                case "**": return NBExpressionOperators.Pow;
                case "==": return NBExpressionOperators.Equal;
                case "!=":
                case "<>": return NBExpressionOperators.NotEqual;
                case "<": return NBExpressionOperators.LessThen;
                case ">": return NBExpressionOperators.GreaterThen;
                case "<=": return NBExpressionOperators.LesserOrEqual;
                case ">=": return NBExpressionOperators.GreaterOrEqual;
                case "&&": return NBExpressionOperators.LogicalAnd;
                case "||": return NBExpressionOperators.LogicalOr;
                // Any other text, including null, yields Unknown rather than an exception, so
                // callers must check for it.
                default: return NBExpressionOperators.Unknown;
            }
        }
    }

    public class NBIntLiteral : NBExpression
    {
        public int Value { get; set; }
    }

    /// <summary>
    /// Integers and doubles get separate node types, so an int value and a double value are kept
    /// apart in the tree.
    /// </summary>
    public class NBFloatLiteral : NBExpression
    {
        public double Value { get; set; }
    }

    public class NBStringLiteral : NBExpression
    {
        public string Value { get; set; }
    }

    public class NBVariable : NBExpression
    {
        public string Ident { get; set; }
    }

    public class NBFunction : NBExpression
    {
        public string Ident { get; set; }
        public NBExpression[] Args { get; set; }
    }
}
