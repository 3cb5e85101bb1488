/*
 * Declares a read-only name/value pair contract for implementing types.
 */
namespace Rentara.Domain
{
	public interface INameValue
	{
		string Name { get;}
		string Value { get; }
	}
}
