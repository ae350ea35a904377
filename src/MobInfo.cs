/// <summary>
/// A monster as a combat unit: a MobData config row (name, level, race, model, weapon, attributes,
/// normal attack, element) built like a partner. LevelInfo adds the combat AI ids of its slot.
/// </summary>
public class MobInfo : WinInfo
{
    private MobData mMobData;

    protected MobInfo(long _id)
        : base(_id)
    {
    }

    /// <summary>
    /// Null when the monster has no config row.
    /// </summary>
    public static MobInfo NewMobInfo(int _configid, long _id = 0)
    {
        MobData data = LoaderManager.Instance.GetConfigData<MobData>(_configid);
        if (data == null)
        {
            Debuger.LogError("can not find the MobData id = " + _configid);
            return null;
        }
        MobInfo info = new MobInfo(_id);
        info.ResetMobData(data);
        return info;
    }

    private void ResetMobData(MobData _data)
    {
        mMobData = _data;
        careerID = _data.career;
        level = _data.level;
        ReSetRaceData(_data.race);
        ReSetModelData(_data.modelID);
        ReSetWeaponData(_data.weaponID);
        ReSetSetAttribute(_data.attributeID);
        UpdateAttribute();
    }

    protected override void ReSetNormalSkill()
    {
        if (mMobData == null)
            return;
        mBaseNormalSkill = SkillInfo.NewSkillInfo(mMobData.normalSkill, 0);
    }

    public override string name
    {
        get { return LanguageManager.Instance.GetLanguage(mMobData.nameLid); }
    }

    public override int configID
    {
        get { return mMobData.id; }
    }

    public override int wuXingID
    {
        get { return mMobData.wuXingID; }
    }
}
