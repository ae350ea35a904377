/// <summary>
/// Equipment quality (EquipInfo.quality); 0 is equipment without a quality, which cannot be
/// reforged (qualities run from 1 to GameParamData.maxQuality).
/// </summary>
public enum EquipQualityType
{
    noquality = 0,
}
