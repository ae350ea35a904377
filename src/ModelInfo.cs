/// <summary>
/// A bare model shown as a unit (preview of a gift model, extra animation models of a unit): only
/// a ModelData row, with no stats of its own.
/// </summary>
public class ModelInfo : WinInfo
{
    private ModelData mData;

    protected ModelInfo(long _id)
        : base(_id)
    {
    }

    public static ModelInfo NewMobInfo(ModelData _data, long _id)
    {
        if (_data == null)
            return null;
        ModelInfo info = new ModelInfo(_id);
        info.mData = _data;
        info.ReSetModelData(_data.id);
        return info;
    }

    public override string name
    {
        get { return string.Empty; }
    }

    public override int configID
    {
        get { return mData.id; }
    }

    public override int wuXingID
    {
        get { return 0; }
    }
}
