/// <summary>
/// Result unit identified by a string ID, with a name.
/// </summary>
public interface IAGSResultUnit
{
    string ID { get; }
    string Name { get; }
}
