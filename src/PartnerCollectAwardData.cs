using System;

/// <summary>
/// Config row of a partner-collection award (HandBookManager, HandBookCollectUI); id / 1000 is
/// the race. No table in LoaderManager loads it, so GetAllConfigData gives null until one does.
/// </summary>
[Serializable]
public class PartnerCollectAwardData
{
    public int id;
    public int needNum;
    public int gold;
    public int mallmoney;
}
