/// <summary>
/// Sign-in platforms; the member names are the platform strings sent to the server and kept in
/// the account's bind table (ToString() is used as the key).
/// </summary>
public enum PlatformType
{
    SDK_GALVIBEX,
    SDK_FACEBOOK,
    SDK_GOOGLE_PLUS,
    SDK_IOSGAMECENTER,
}
