/// <summary>
/// Mode values (the bindFlag of PlatformAPI's sign-in calls) for a sign-in started from inside the
/// game rather than from the login window: LoginOpaqueWindow is PlatformAPI.Mode_Other, a sign-in
/// that neither logs in to an account nor binds one.
/// </summary>
public static class LoginCloseWindowType
{
    public const int LoginOpaqueWindow = PlatformAPI.Mode_Other;
}
