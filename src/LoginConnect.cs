/// <summary>
/// Silent reconnect that ends once the account is logged in again (LoginSucceed); used where no
/// game has been entered yet, as on the role creation stage.
/// </summary>
public class LoginConnect : SilentConnect
{
    protected override void OnLogin()
    {
        Finish(SilentConnectType.LoginSucceed);
    }
}
