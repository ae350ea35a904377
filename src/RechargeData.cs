using System;
/// <summary>
/// One recharge row; it carries only its id.
/// </summary>
[Serializable]
public class RechargeData
{
    public int id;
}
