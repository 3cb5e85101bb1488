/*
 * Declares a callback type that takes one object and returns nothing.
 */
namespace Rentara.Infrastructure
{
    public delegate void BeforeExpireHandler(object obj);
}
