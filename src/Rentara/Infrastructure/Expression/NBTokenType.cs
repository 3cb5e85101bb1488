/*
 * Names the kinds of token the expression parser works with.
 */
using System;

namespace Rentara.Infrastructure.Expression
{
    public enum NBTokenType { Operator, Number,String, Identifier, EoF };
}
