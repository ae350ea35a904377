/// <summary>
/// Silent reconnect that logs in again and ends once the game is entered again
/// (EnterGameSucceed). The stages that use it (TownStage, CombatStage) answer loginSuccess with
/// NetworkManager.EnterGame themselves, so this only waits for enterGameSuccess; an account
/// without a role (id 0) cannot enter and fails the login step.
/// </summary>
public class EnterGameConnect : SilentConnect
{
    protected override void OnLogin()
    {
        if (MyTeamInfo.Instance.id == 0)
        {
            Finish(SilentConnectType.LoginFail);
            return;
        }
        SetStep(Step.enterGame);
        MsgManager.Instance.enterGameSuccess += OnEnterGameSuccess;
    }

    protected override void OnStop()
    {
        MsgManager.Instance.enterGameSuccess -= OnEnterGameSuccess;
    }

    private void OnEnterGameSuccess()
    {
        if (step != Step.enterGame)
            return;
        Finish(SilentConnectType.EnterGameSucceed);
    }
}
