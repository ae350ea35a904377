using DraviLix;

public class PetDisbandAck : Message.SCNetMsgBaseAck
{
    public long petid;

    public PetDisbandAck()
    {
        SetTag("sPetDisband");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // The only field read is the id of the disbanded pet.
        petid = long.Parse(_datas[0]);
    }
}

/// <summary>
/// sDisbandQuery(petid:soul:gold:mallmoney):s1:n2:n3:n4:n5
/// </summary>
public class DisbandQueryAck : Message.SCNetMsgBaseAck
{
    public long petid;
    public int soul;
    public int gold;
    public int mallmoney;

    public DisbandQueryAck()
    {
        SetTag("sDisbandQuery");
    }

    public override void OnDeserialize(string[] _datas)
    {
        // Amounts are returned in the order soul, gold, mall money after the pet id.
        petid = long.Parse(_datas[0]);
        soul = int.Parse(_datas[1]);
        gold = int.Parse(_datas[2]);
        mallmoney = int.Parse(_datas[3]);
    }
}
