/// <summary>
/// Read-only login data: license key, site, username, password, language and email, all strings.
/// </summary>
public interface IAGSCredentials
{
    string LicenseKey { get; }
    string Site { get; }
    string Username { get; }
    string Password { get; }
    string Language { get; }
    string Email { get; }
}
