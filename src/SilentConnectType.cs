/// <summary>
/// Succeed and fail outcomes for the connect, login and enter game steps.
/// </summary>
public enum SilentConnectType
{
    ConnectSucceed,
    ConnectFail,
    LoginSucceed,
    LoginFail,
    EnterGameSucceed,
    EnterGameFail
}
