/*
 * Declares a void callback that receives one NBRequestVariableArg value.
 */
namespace Rentara.Infrastructure.Expression
{
    public delegate void RequestVariable(NBRequestVariableArg arg);
}
