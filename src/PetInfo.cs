/*
 * Describes a pet on a team by wrapping a PetData config row. NewPetInfo looks up the row, builds
 * the object and passes the row to ResetPetData, which also refreshes the model through the base
 * class's ReSetModelData. Name, configID, petID and offPosition all read from that row, while
 * scale and wuXingID return fixed values.
 */
using UnityEngine;

/// <summary>
/// 宠物的属性
/// </summary>
public class PetInfo : WinInfo
{
    TeamInfo mTeamInfo;       //队伍信息
    PetData mPetData;       //宠物配置表

    /// <summary>
    /// Private, so outside code gets instances only through NewPetInfo, which sets mPetData before
    /// any property reads it.
    /// </summary>
    PetInfo(long _id, TeamInfo _teaminfo)
        : base(_id)
    {
        mTeamInfo = _teaminfo;
    }

    public static PetInfo NewPetInfo(int _petid, TeamInfo _teaminfo, long _id = 0)
    {
        PetData _pdata = LoaderManager.Instance.GetConfigData<PetData>(_petid);
        if (_pdata != null)
        {
            PetInfo _info = new PetInfo(_id, _teaminfo);
            _info.ResetPetData(_pdata);
            return _info;
        }
        Debuger.LogError("can not find the PartnerData id = " + _petid);
        return null;
    }

   public void ResetPetData(PetData _data)
    {
        mPetData = _data;
        ReSetModelData(_data.modelID);
    }

   /// <summary>
   /// On an unknown id this logs an error and keeps the previous row and model unchanged.
   /// </summary>
   public void ResetPetData(int _petid)
   {
       PetData _pdata = LoaderManager.Instance.GetConfigData<PetData>(_petid);
       if (_pdata != null)
       {
           ResetPetData(_pdata);
       }
       else
       {
           Debuger.LogError("can not find the PetData id = " + _petid);
       }
   }

   /// <summary>
    /// 配置编号
    /// </summary>
   public int petID { get { return mPetData.id; } }


    override public int configID
    {
        get { return petID; }
    }

    /// <summary>
    /// 队伍信息
    /// </summary>
    public TeamInfo teamInfo
    {
        get { return mTeamInfo; }
    }


    override public string name
    {
        get {
            return LanguageManager.Instance.GetLanguage(mPetData.nameLid);
        }
    }

    override public float scale
    {
        get { return 1f; }
    }

    /// <summary>
    /// 跟随偏移位置
    /// </summary>
    public Vector3 offPosition
    {
        get { return mPetData.offPosition; }
    }

    /// <summary>
    /// 五行ID
    /// </summary>
    override public int wuXingID
    {
        get { return 0; }
    }
}
