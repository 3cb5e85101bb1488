/*
 * Declares a void callback that receives one NBRequestFunctionArg value.
 */
namespace Rentara.Infrastructure.Expression
{
    public delegate void RequestFunction(NBRequestFunctionArg arg);
}
