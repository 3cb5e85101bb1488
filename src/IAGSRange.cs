/// <summary>
/// Generic range with settable From and To bounds and a HasValue switch.
/// </summary>
public interface IAGSRange<T>
{
    T From { get; set; }
    T To { get; set; }
    bool HasValue { get; set; }
}
