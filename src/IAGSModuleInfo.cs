/// <summary>
/// Module name and version info, both exposed as read-only strings.
/// </summary>
public interface IAGSModuleInfo
{
    string Name { get; }
    string VersionInfo { get; }
}
