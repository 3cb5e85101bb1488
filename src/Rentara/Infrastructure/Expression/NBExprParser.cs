/*
 * Turns an expression string into an NBExpression tree in two passes. The scanner cuts regex
 * matches off the front of the source field into a token queue. The parser then drains that queue
 * using an operand stack and an operator stack. Parentheses and function arguments are parsed by
 * recursive calls that share the queue and stop before a ',' or ')', leaving it for the caller.
 * Scanning empties source, so a second Parse call adds no tokens.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;


namespace Rentara.Infrastructure.Expression
{
    public class NBExprParser
    {
        /// <summary>
        /// Text not yet scanned; NextToken removes each match, with its leading whitespace, from
        /// the front.
        /// </summary>
        string source = "";
        /// <summary>
        /// Filled by ScanSource and drained by DoParseExpr and all of its recursive calls.
        /// </summary>
        Queue<NBToken> tokens = new Queue<NBToken>();
        public NBExprParser(string source)
        {
            // Line breaks are deleted, not turned into spaces, so "a\nb" scans as the single
            // identifier "ab".
            this.source = source.Trim().Replace("\n", "").Replace("\r", "");
        }
        public NBExpression Parse()
        {
            ScanSource();
            return DoParseExpr();
        }

        /// <summary>
        /// Tried first, so a sign is always an operator and never part of a number. Two-character
        /// operators come before the character class, so "**" and "&lt;=" are not split in two. A
        /// lone '=', '!' or '&amp;' matches nothing.
        /// </summary>
        static Regex reOps = new Regex(@"^\s*(\*\*|&&|\|\||==|<=|>=|!=|<>|[-+*/%(),<>])", RegexOptions.Compiled);
        /// <summary>
        /// Unsigned, with no exponent: "12" and "2.5" match, ".5" does not, and in "1." only "1" is
        /// taken.
        /// </summary>
        static Regex reNum = new Regex(@"^\s*(\d+(\.[\d]+)?)", RegexOptions.Compiled);
        /// <summary>
        /// No escape handling; group 1 drops the quotes, and the next quote always ends the string.
        /// </summary>
        static Regex reStr = new Regex("^\\s*\"([^\"]*)\"", RegexOptions.Compiled);
        /// <summary>
        /// Tried after numbers, so "2x" scans as 2 then x, which the parser rejects as two operands
        /// in a row.
        /// </summary>
        static Regex reId = new Regex(@"^\s*([a-zπφΩ]\w*)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        void ScanSource()
        {
            NBToken token = NextToken();
            while (token != null)
            {
                tokens.Enqueue(token);
                token = NextToken();
            }
        }

        /// <summary>
        /// Patterns are tried in a fixed order: operator, number, identifier, string. When only
        /// whitespace is left it returns null. When nothing matches it throws with the rest of the
        /// text, e.g. at "= 1" in "a = 1" or at an unclosed quote.
        /// </summary>
        NBToken NextToken()
        {
            Match m;
            NBToken token = null;
            m = reOps.Match(source);
            if (m.Success)
            {
                token = new NBToken(NBTokenType.Operator, m.Groups[1].Value);
                // m.Length includes the whitespace matched by \s*.
                source = source.Substring(m.Length);
            }
            else
            {
                m = reNum.Match(source);
                if (m.Success)
                {

                    token = new NBToken(NBTokenType.Number, m.Groups[1].Value);
                    source = source.Substring(m.Length);
                }
                else
                {
                    m = reId.Match(source);
                    if (m.Success)
                    {
                        token = new NBToken(NBTokenType.Identifier, m.Groups[1].Value);
                        source = source.Substring(m.Length);
                    }
                    else
                    {
                        m = reStr.Match(source);
                        if (m.Success)
                        {
                            token = new NBToken(NBTokenType.String, m.Groups[1].Value);
                            source = source.Substring(m.Length);
                        }
                        else if (!string.IsNullOrEmpty(source.Trim()))
                        {
                            throw new Exception("Parse error near: " + source);
                        }
                    }
                }
            }

            return token;
        }



        NBExpression DoParseExpr()
        {
            // These stacks are local, so each recursive call builds its own subtree.
            var nodeStack = new Stack<NBExpression>();
            var opStack = new Stack<NBArithExpression>();
            if (tokens.Count == 0)
                return null;
            NBToken token = tokens.Dequeue();
            // Reused by every function call at this level; ToArray copies it before the next
            // Clear.
            List<NBExpression> exprList = new List<NBExpression>();
            // Reduces the top operator, popping the right operand before the left, so "8-3" gives
            // Left 8 and Right 3. If fewer than two operands wait, as in "1+", Stack.Pop throws
            // InvalidOperationException.
            Func<int> polishNotation = () =>
            {
                NBArithExpression op = opStack.Pop();
                op.Right = nodeStack.Pop();
                op.Left = nodeStack.Pop();
                nodeStack.Push(op);
                return 0;
            };
            NBToken next;
            do
            {
                switch (token.Type)
                {
                    case NBTokenType.Number:
                        {
                            // double.Parse without a culture reads the current culture, so "." is
                            // swapped for that culture's separator: "2.5" becomes "2,5" where the
                            // separator is a comma. An integer beyond int range makes int.Parse
                            // throw OverflowException.
                            if (token.Value.Contains("."))
                                nodeStack.Push(new NBFloatLiteral() { Value = double.Parse(token.Value.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)) });
                            else
                                nodeStack.Push(new NBIntLiteral() { Value = int.Parse(token.Value) });
                        }
                        break;
                    case NBTokenType.Operator:
                        switch (token.Value)
                        {
                            case "+":
                            case "-":
                            case "*":
                            case "/":
                            case "%":
                            case "**":
                            case "==":
                            case "!=":
                            case "<>":
                            case "<":
                            case "<=":
                            case ">":
                            case ">=":
                            case "&&":
                            case "||":
                                {
                                    // Equal counts mean no operand is waiting for this operator,
                                    // so it stands at the start or right after another operator.
                                    // Only '+' or '-' are then accepted, and only directly before
                                    // a number, whose literal takes the sign. "2*-3" yields 2 and
                                    // -3, while "-x" and "-(1)" throw.
                                    if (nodeStack.Count == opStack.Count)
                                    {
                                        switch (token.Value)
                                        {
                                            case "+":
                                                {
                                                    if (tokens.Count > 0 && tokens.Peek().Type == NBTokenType.Number)
                                                    {
                                                        // token now holds the number, so the
                                                        // operand-adjacency check after the switch treats
                                                        // this step as an operand.
                                                        token = tokens.Dequeue();
                                                        if (token.Value.Contains("."))
                                                            nodeStack.Push(new NBFloatLiteral() { Value = double.Parse(token.Value.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)) });
                                                        else
                                                            nodeStack.Push(new NBIntLiteral() { Value = int.Parse(token.Value) });
                                                    }
                                                    else
                                                        throw new Exception("Unexpected operator '" + token.Value + "'");
                                                }
                                                break;
                                            case "-":
                                                {
                                                    if (tokens.Count > 0 && tokens.Peek().Type == NBTokenType.Number)
                                                    {
                                                        token = tokens.Dequeue();
                                                        if (token.Value.Contains("."))
                                                            nodeStack.Push(new NBFloatLiteral() { Value = -double.Parse(token.Value.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)) });
                                                        else
                                                            nodeStack.Push(new NBIntLiteral() { Value = -int.Parse(token.Value) });
                                                    }
                                                    else
                                                        throw new Exception("Unexpected operator '" + token.Value + "'");
                                                }
                                                break;
                                            default:
                                                throw new Exception("Unexpected operator '" + token.Value + "'");
                                        }
                                    }
                                    else
                                    {
                                        var op = new NBArithExpression() { Op = NBArithExpression.GetOp(token.Value) };
                                        // An operator with higher Priority than the stacked one is
                                        // pushed so that it binds first. Otherwise, stacked
                                        // operators of equal or higher Priority are reduced first,
                                        // so equal-Priority chains group from the left. For a op1
                                        // b op2 c, where op1 is not lower, the result is (a op1 b)
                                        // op2 c.
                                        if (opStack.Count == 0)
                                            opStack.Push(op);
                                        else if (opStack.Peek().Priority < op.Priority)
                                        {
                                            opStack.Push(op);
                                        }
                                        else
                                        {
                                            do
                                            {
                                                polishNotation();
                                            } while (opStack.Count > 0 && opStack.Peek().Priority >= op.Priority);
                                            opStack.Push(op);
                                        }
                                    }
                                }
                                break;
                            case "(":
                                {
                                    // The inner call stops before the first ',' or ')' at its
                                    // level, so a ')' must follow; "(1,2)" throws "')' expected".
                                    nodeStack.Push(DoParseExpr());
                                    if (tokens.Count == 0 || tokens.Dequeue().Value != ")")
                                        throw new Exception("')' expected");
                                }
                                break;
                        }
                        break;
                    case NBTokenType.String:
                        nodeStack.Push(new NBStringLiteral() { Value = token.Value });
                        break;

                    case NBTokenType.Identifier:
                        {
                            // A name is a function call only when the very next token is '(';
                            // otherwise it becomes a variable.
                            var isFunc = false;
                            if (tokens.Count > 0)
                            {
                                isFunc = ((tokens.Peek().Type == NBTokenType.Operator) && (tokens.Peek().Value == "("));
                            }
                            if (isFunc)
                            {
                                NBFunction func = new NBFunction() { Ident = token.Value };

                                tokens.Dequeue();
                                exprList.Clear();
                                // Peek on an empty queue throws InvalidOperationException, so
                                // input ending in "f(" fails here.
                                next = tokens.Peek();
                                // An immediate ')' means no arguments: "f()" gets an empty Args
                                // array.
                                if (next.Type != NBTokenType.Operator || next.Value != ")")
                                {

                                    while (true)
                                    {
                                        // Each argument is a full subexpression parsed up to its
                                        // own ',' or ')', so "f(1+2, g(3))" gets two arguments.
                                        exprList.Add(DoParseExpr());
                                        if (tokens.Count == 0)
                                            throw new Exception("')' expected");
                                        next = tokens.Peek();
                                        if (next.Type == NBTokenType.Operator)
                                        {
                                            if (next.Value == ",")
                                                tokens.Dequeue();
                                            else if (next.Value == ")")
                                                break;
                                            else
                                                throw new Exception("Unexpected operator '" + next.Value + "'");
                                        }
                                        else
                                            throw new Exception("Unexpected operator '" + next.Value + "'");
                                    }

                                }
                                tokens.Dequeue();
                                func.Args = exprList.ToArray();
                                nodeStack.Push(func);
                            }
                            else
                            {
                                nodeStack.Push(new NBVariable() { Ident = token.Value });
                            }
                        }
                        break;
                }
                // A ',' or ')' is left unread for the argument loop or the '(' handler. At top
                // level this ends parsing early, so "1)2" returns just 1. Any other next token
                // must be an operator unless the current one was, so "2 3" throws.
                if (tokens.Count > 0)
                {
                    next = tokens.Peek();
                    if (next.Type == NBTokenType.Operator && (next.Value == "," || next.Value == ")"))
                        break;
                    else
                    {
                        if (token.Type != NBTokenType.Operator && next.Type != NBTokenType.Operator)
                            throw new Exception(string.Format("Unexpected {0} '{1}' was expecting an operator.", next.Type, next.Value));
                        token = tokens.Dequeue();
                    }
                }
                else
                {
                    break;
                }
            } while (token.Type!=NBTokenType.EoF);
            // Remaining operators are reduced from the top down, so the bottom one becomes the
            // root.
            while (opStack.Count > 0)
                polishNotation();
            return nodeStack.Count > 0 ? nodeStack.Pop() : null;
        }
    }
}
