/// <summary>
/// Pairs a module's name and version info with a set of credentials.
/// </summary>
public interface IAGSRequest
{
    IAGSModuleInfo Module { get; }
    IAGSCredentials Credentials { get; }
}
